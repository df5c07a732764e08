using UnityEngine;

namespace JALNEDOR.Json
{
    /// <summary>
    /// Hidden object that runs the JsonController coroutines.
    /// </summary>
    public class JsonThread : MonoBehaviour
    {
    }
}
