using UnityEngine;

namespace GartaNix
{
    // Logging helper of the online wrapper, written through the engine's Debug log.
    public static class Utility
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }

        // Called once per wrapper update: pushes buffered log output out.
        public static void FlushLog()
        {
            System.Console.Out.Flush();
            System.Console.Error.Flush();
        }
    }
}
