// Stands in for UnityEngine.Debug: log lines go to Engine.Output as "[Log] ", "[Warning] " or "[Error] " + message.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("[Log] ", message);
        }

        public static void LogWarning(object message)
        {
            Write("[Warning] ", message);
        }

        public static void LogError(object message)
        {
            Write("[Error] ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("[Error] ", exception);
        }

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Action<string> output = Engine.Output;
            if (output != null)
            {
                output(prefix + text);
            }
        }
    }
}
