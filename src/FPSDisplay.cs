/*
 * Draws a frame-time and FPS readout with IMGUI and, behind a Debug toggle, the latest log lines
 * it captures from Unity's log callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class FPSDisplay : MonoBehaviour {
    float deltaTime = 0.0f;
    GUIStyle style = new GUIStyle();
    List<string> _log = new List<string>();
    public bool TFR;
    public bool UnUse;
    Rect rect;
    private bool EnableLog;

    void Start() {
        if (TFR) Application.targetFrameRate = 60;
        // Destroy(this) removes only this component and takes effect after the frame.
        if (UnUse) { Destroy(this); return; }
        Application.RegisterLogCallback(this.HandleLog);
        style.alignment = TextAnchor.UpperLeft;
        // Text height is 2% of the screen height with integer division, so a 1080-pixel screen
        // gives 21 pixels.
        style.fontSize = Screen.height*2/100;
        style.normal.textColor = Color.white;
        int w = Screen.width;
        int h = Screen.height;
        rect = new Rect(0, 0, w, h * 2 / 100);
    }

    void Update() {
        // Exponential moving average with weight 0.1: from 0.020 s, a 0.030 s frame moves it to
        // 0.021 s, which smooths the readout.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI() {
        int w = Screen.width;
        int h = Screen.height;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);

        string str = string.Empty;
        foreach (string m in _log) {
            str += m;
        }
        EnableLog = GUI.Toggle(new Rect(200, 0, 100, 30), EnableLog, "Debug");
        if (EnableLog) {
            GUI.Label(new Rect(0, 40, w, h * 2 / 100), str, style);
        }
    }

    public void HandleLog(string logString, string stackTrace, LogType logType) {
        string str = string.Empty;

        if (logType == LogType.Error) str = "[ERROR]";
        if (logType == LogType.Warning) str = "[WARNING]";

        // Removing before adding lets the list hold up to 31 lines: at 31, one line is dropped and
        // one is added.
        if (_log.Count > 30) _log.RemoveAt(0);
        _log.Add(str + logString + "\n");
    }
}
