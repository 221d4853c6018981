/*
 * Mirrors Unity log messages into an NGUI label with colour tags when DebugActive is set.
 * HandleLog appends each accepted message to the static myLog text, and the Toggle methods hide or
 * show errors, exceptions or plain logs by flipping a counter's parity.
 */
using UnityEngine;

public class DebugLog : MonoBehaviour {
    string output = string.Empty;
    string stack = string.Empty;

    private int logCount;
    private int ErrorCount;
    private int ExceptionCount;

    public bool DebugActive;
    public static string myLog;
    System.IO.StreamWriter fileWriter;

    public UILabel logText;
    public UIScrollBar scrollBar;
    public UIScrollView scrollView;

    void Start() {
        // When active, the object survives scene loads; when inactive, registering null removes
        // the log callback.
        if (DebugActive) {
            Application.RegisterLogCallback(this.HandleLog);
            DontDestroyOnLoad(gameObject);
        }
        else {
            Application.RegisterLogCallback(null);
        }
    }

    void Update() {
    }

    public void HandleLog(string logString, string stackTrace, LogType logType) {
        // An odd toggle count hides that type: one ToggleError call hides errors and a second
        // shows them again. Warnings have no toggle and always pass.
        if (ErrorCount % 2 != 0 && logType == LogType.Error)
            return;

        if (ExceptionCount % 2 != 0 && logType == LogType.Exception)
            return;

        if (logCount % 2 != 0 && logType == LogType.Log)
            return;

        string colorPre = "[FFFFFF]";
        if (logType == LogType.Log) {
            colorPre = "[FFFFFF]";
        }
        else if (logType == LogType.Exception) {
            colorPre = "[FF0000]";
        }
        else if (logType == LogType.Error) {
            colorPre = "[FF0000]";
        }
        else if (logType == LogType.Warning) {
            colorPre = "[FFFF00]";
        }

        output = logString;
        stack = stackTrace;
        myLog = myLog + "\n" + colorPre + output;
        // Past 18000 characters the whole log is dropped, including the line just added, rather
        // than trimmed.
        if (myLog.Length > 18000)
            myLog = string.Empty;

        logText.text = myLog;
        scrollView.ResetPosition();
        scrollBar.value = 1f;

    }

    public void ToggleError() {
        ErrorCount++;
    }

    public void ToggleException() {
        ExceptionCount++;
    }

    public void ToggleLog() {
        logCount++;
    }

    public void LogClear() {
        myLog = string.Empty;
        logText.text = myLog;
        scrollView.ResetPosition();
    }

}
