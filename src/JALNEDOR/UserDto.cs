/*
 * Serializable user record as exchanged with the server. It holds ids, language, name, referrer
 * type, timestamps, app version and device model.
 */
using System;
using JALNEDOR.Json;

namespace JALNEDOR
{
    [Serializable]
    public class UserDto
    {
        public int id;
        public string generateId;
        public string publicId;
        public string friendId;
        public string language;
        public string name;
        public int referrerType;
        public DateTime insertDateTime;
        public DateTime insertDate;
        public DateTime updateDateTime;
        public DateTime updateDate;
        public string appVer;
        public string model;
    }
}
