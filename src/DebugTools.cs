/*
 * Writes exceptions, as their full ToString text with the stack trace, and plain messages to
 * Unity's error log.
 */
using System;
using UnityEngine;

namespace DebugTools
{
    public static class DebugTools
    {
        public static void DebugException(Exception exception)
        {
            Debug.LogError(exception.ToString());
        }

        public static void DebugError(string message)
        {
            Debug.LogError(message);
        }
    }
}
