// Stand-in for the Unity Logs Viewer's Reporter (plug-in absent here): collects the game's log lines and draws them as GUI labels.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    const float lineHeight = 20f;
    readonly List<string> lines = new List<string>();

    void OnEnable()
    {
        Application.logMessageReceived += Collect;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= Collect;
    }

    void Collect(string condition, string stackTrace, LogType type)
    {
        AddLog(condition);
    }

    public void AddLog(string line)
    {
        lines.Add(line);
    }

    public void OnGUIDraw()
    {
        int shown = System.Math.Min(lines.Count, (int)(Screen.height / lineHeight));
        for (int i = 0; i < shown; i++)
        {
            GUI.Label(new Rect(10f, i * lineHeight, Screen.width - 20f, lineHeight), lines[lines.Count - shown + i]);
        }
    }
}
