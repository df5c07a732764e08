using System;
using JALNEDOR.Json;

namespace JALNEDOR
{
    /// <summary>
    /// Reply of User/Register and User/Login.
    /// </summary>
    [Serializable]
    public class UserJson : JsonBase
    {
        public UserDto user;
    }
}
