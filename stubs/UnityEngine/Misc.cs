// Stand-in for the Unity engine: small settings and system classes the game reads or sets.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	public static class QualitySettings
	{
		static int _level = 1;

		public static void SetQualityLevel(int index) { _level = index; }
		public static int GetQualityLevel() { return _level; }
	}

	public static class RenderSettings
	{
		public static Color ambientLight = Color.white;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Environment.MachineName.ToLowerInvariant() + "-" + Environment.UserName.ToLowerInvariant(); }
		}

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + Environment.MachineName; } }
	}

	/// <summary>
	/// No crash reports are ever written here, so the list is always empty.
	/// </summary>
	public class CrashReport
	{
		public static CrashReport[] reports { get { return new CrashReport[0]; } }

		public DateTime time;
		public string text;
	}
}
