/*
 * Wraps Debug.Log behind a static enableLogs switch, which starts off, so calls cost only the
 * check until it is turned on.
 */
using UnityEngine;

public static class GameLogger {
    public static bool enableLogs = false;

    public static void WriteLog(object message) {
        if (enableLogs) {
            Debug.Log(message);
        }
    }

    public static void WriteLog(object message, Object context) {
        if (enableLogs) {
            Debug.Log(message, context);
        }
    }
}
