/*
 * Collects Unity log messages and direct Log calls. It writes them to an on-screen text field and
 * can buffer them for a file in persistent storage. LogsEnabled gates the Unity hook and the
 * buffer, LogToConsole the text field, and LogToFile the buffer.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using UnityEngine.UI;

// for the developer's convenience
public class DebugConsoleController : MonoBehaviour
{
    // references
    [SerializeField] Text TextField;
    
    // logging
    StringBuilder log;

    void OnEnable()
    {
        if (!Settings.Data.LogsEnabled) return;
        Application.logMessageReceived += HandleLog;
        // The buffer is made only here, so file logging needs both LogsEnabled and LogToFile.
        if (Settings.Data.LogToFile) log = new StringBuilder();
    }

    void OnDisable()
    {
        if (!Settings.Data.LogsEnabled) return;
        Application.logMessageReceived -= HandleLog;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause == true && log != null)
        {
            // On pause, the buffer is appended to log.txt and then cleared, so each line is
            // written once.
            File.AppendAllText(Application.persistentDataPath + "/log.txt", log.ToString());
            log.Length = 0;
        }
    }

    public void Log(string logString)
    {
        LogInternal(logString);
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        LogInternal(logString);
    }

    void LogInternal(string logString)
    {
        if (Settings.Data.LogToConsole)
        {
            WriteToConsole(logString);
        }
        if (log != null)
        {
            log.Append(logString).Append(Environment.NewLine);
        }
    }

    void WriteToConsole( object obj)
    {
        // Each message is added on a new line after the existing text.
        TextField.text += Environment.NewLine + obj.ToString();
    }
    
    void WriteToFile( object obj)
    {
        
    }
}
