/*
 * Routes game logging to Unity's console through three separate switches. A numeric level is
 * matched exactly, an enum sets a threshold, and a debug flag that starts off silences every
 * object-message overload until it is set. Only the single-argument Log and LogError add the local
 * time as a prefix.
 */
using UnityEngine;
using System;
using System.Diagnostics;

// eLogInfo.ALL>输出所有情报
// eLogInfo.EFFORTS>主要情报と错误情报の出力
// eLogInfo.ERRORS>错误情报の出力
// eLogInfo.DEBUG>デバグ用のインフォメーション问い合わせ错误の出力
// eLogInfo.INFO>通常インフォメーションの出力
public enum eLogInfo
{
	ALL,
	EFFORTS,
	ERRORS,
	DEBUG,
	INFO,
}

public class HLog
{
    private static int m_currentLogLevel	= 1<<0 | 1<<4 | 1<<5;
    private static eLogInfo m_currentLogType = eLogInfo.ERRORS;

    public int LogLevel
	{
		get { return m_currentLogLevel; }
		set
		{
			m_currentLogLevel = value;
		}
	}

	private static bool m_bIsDebugVersion = false;
	public static bool DebugVersion
    {
		get { return m_bIsDebugVersion; }
		set { m_bIsDebugVersion = value; }
	}

	public static void Log(string text, int iLevelID)
	{
		// This is an exact equality test, not a bit test. With the default 1 + 16 + 32 = 49, an id
		// of 1 or 16 prints nothing, and only 49 prints.
		if (iLevelID == m_currentLogLevel)
		{
			UnityEngine.Debug.Log(text);
		}
	}
	public static void LogInfo(string text, eLogInfo type)
	{
		// This compares declaration order. With the ERRORS threshold, ERRORS, DEBUG and INFO
		// print, while ALL and EFFORTS are dropped.
		if (m_currentLogType <= type)
		{
			UnityEngine.Debug.Log(text);
		}
	}

    public static void Log(object message)
    {
        if (DebugVersion)
        {
            UnityEngine.Debug.Log((System.DateTime.Now.ToString() + " : " + message));
        }
    }

    public static void Log(object message, UnityEngine.Object contexts)
	{
        if (DebugVersion)
        {
       		UnityEngine.Debug.Log(message, contexts);
        }
    }

	public static void LogError(object message)
	{
		if (DebugVersion)
		{
			UnityEngine.Debug.LogError((System.DateTime.Now.ToString() + " : " + message));
		}
	}

    public static void LogError(object message, UnityEngine.Object contexts)
	{
        if (DebugVersion)
        {
       		UnityEngine.Debug.LogError(message, contexts);
        }
    }

    public static void LogWarning(object message)
	{
        if (DebugVersion)
        {
       		UnityEngine.Debug.LogWarning(message);
        }
    }

    public static void LogWarning(object message, UnityEngine.Object contexts)
	{
        if (DebugVersion)
        {
       		UnityEngine.Debug.LogWarning(message, contexts);
        }
    }
}
