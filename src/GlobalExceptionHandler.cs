/*
 * Listens to Unity's log stream from Awake onward. Each message of type Exception is sent to
 * LogManager along with its message, the logged stack trace and the handler's own call stack.
 */
using System;
using UnityEngine;
using FluxCore;

public class GlobalExceptionHandler : MonoBehaviour
{
    private void Awake()
    {
        Application.logMessageReceived += HandleException;
    }

    string uncaughtExceptionStackTrace;
    private void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            uncaughtExceptionStackTrace = condition + '\n' + stackTrace + StackTraceUtility.ExtractStackTrace();
            LogManager.sendLogErrorEvent(uncaughtExceptionStackTrace);
        }
    }
}
