// Stand-in for the maker's FluxCore LogManager (analytics events written to the log, no server).
using UnityEngine;

namespace FluxCore
{
    public enum LogPriority { Warning, Error }

    public class LogManager : SingletonComponent<LogManager>
    {
        public void logAction(int actionId, int value = 0)
        {
            Debug.Log("[Analytics] action " + actionId + " " + value);
        }

        // Debug.Log, not LogError: exception handlers that report through here must not hear themselves.
        public static void sendLogErrorEvent(string message)
        {
            Debug.Log("[Analytics] error " + message);
        }

        public static void sendLogErrorEvent(string message, LogPriority priority, string className, string methodName)
        {
            Debug.Log("[Analytics] error " + priority + " " + className + "." + methodName + ": " + message);
        }

        public static void sendLogWarningEvent(string message, LogPriority priority, string className, string methodName)
        {
            Debug.Log("[Analytics] warning " + priority + " " + className + "." + methodName + ": " + message);
        }
    }
}
