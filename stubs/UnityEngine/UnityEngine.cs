// Stand-in for the Unity engine: only the members that the game's scripts call. The host
// (a test or the example) sets Application.platform and iPhone.generation, as the device would.
using System;

namespace UnityEngine
{
	public class Object { }

	public class MonoBehaviour : Object { }

	public class GameObject : Object { }

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditModeAttribute : Attribute { }

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public enum RuntimePlatform
	{
		WindowsEditor,
		IPhonePlayer,
		Android,
	}

	public enum iPhoneGeneration
	{
		iPhoneUnknown,
		iPhone4,
		iPhone4S,
		iPhone5,
		iPhone5C,
		iPhone5S,
		iPad2Gen,
		iPad3Gen,
		iPad4Gen,
		iPadMini1Gen,
		iPodTouch5Gen,
		iPadUnknown,
		iPodTouchUnknown,
	}

	public static class Application
	{
		/// <summary>
		/// A settable field with a fixed default in this stub, unlike Unity, where
		/// Application.platform is a read-only property that reports the real platform.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
	}

	public static class iPhone
	{
		public static iPhoneGeneration generation = iPhoneGeneration.iPhoneUnknown;
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message, Object context) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message, Object context) { Console.WriteLine(message); }
	}
}
