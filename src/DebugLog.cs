/*
 * Passes an error message unchanged to Unity's Debug.LogError.
 */
using UnityEngine;

public static class DebugLog
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
