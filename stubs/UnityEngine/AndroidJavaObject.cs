// Stand-in for the Unity engine's Android bridge: records the share intent that the game builds
// (the calls of SharePanel.shareItem only), and startActivity prints it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		static AndroidJavaObject _currentActivity;

		readonly string _className;
		// an intent's parts, or a uri's text
		string _action;
		string _type;
		readonly OrderedDictionary<string, object> _extras = new OrderedDictionary<string, object>();
		string _uri;

		/// <summary>
		/// The arguments are ignored; Unity would hand them to the Java constructor.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
		}

		public T GetStatic<T>(string fieldName)
		{
			// Only these names are known here and any other throws NotSupportedException, where
			// Unity reads any static Java field.
			object value = (_className + "." + fieldName) switch
			{
				"android.content.Intent.ACTION_SEND" => "android.intent.action.SEND",
				"android.content.Intent.EXTRA_STREAM" => "android.intent.extra.STREAM",
				"android.content.Intent.EXTRA_TEXT" => "android.intent.extra.TEXT",
				"android.content.Intent.EXTRA_SUBJECT" => "android.intent.extra.SUBJECT",
				"com.unity3d.player.UnityPlayer.currentActivity" => _currentActivity ??= new AndroidJavaObject("android.app.Activity"),
				_ => throw unknown(fieldName)
			};
			return (T)value;
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			object result = (_className + "." + methodName) switch
			{
				"android.net.Uri.parse" => new AndroidJavaObject("android.net.Uri") { _uri = (string)args[0] },
				"android.content.Intent.createChooser" => createChooser((AndroidJavaObject)args[0], (string)args[1]),
				_ => throw unknown(methodName)
			};
			return (T)result;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			// Only Intent's setAction, putExtra and setType are recorded, each giving back this
			// intent; every other call throws instead of reaching Java.
			if(_className != "android.content.Intent")
				throw unknown(methodName);

			switch(methodName)
			{
				case "setAction": _action = (string)args[0]; break;
				case "putExtra": _extras[(string)args[0]] = args[1]; break;
				case "setType": _type = (string)args[0]; break;
				default: throw unknown(methodName);
			}
			return (T)(object)this;
		}

		public void Call(string methodName, params object[] args)
		{
			if(_className != "android.app.Activity" || methodName != "startActivity")
				throw unknown(methodName);

			System.Console.WriteLine("[android] startActivity: " + args[0].ToString().Replace("\n", "\\n"));
		}

		public override string ToString()
		{
			if(_uri != null)
				return _uri;
			if(_className != "android.content.Intent")
				return _className;

			string text = "Intent { action=" + _action;
			if(_type != null)
				text += ", type=" + _type;
			foreach(KeyValuePair<string, object> extra in _extras)
				text += ", " + extra.Key + "=" + extra.Value;
			return text + " }";
		}

		static AndroidJavaObject createChooser(AndroidJavaObject intent, string title)
		{
			AndroidJavaObject chooser = new AndroidJavaObject("android.content.Intent") { _action = "android.intent.action.CHOOSER" };
			chooser._extras["android.intent.extra.INTENT"] = intent;
			chooser._extras["android.intent.extra.TITLE"] = title;
			return chooser;
		}

		NotSupportedException unknown(string member)
		{
			return new NotSupportedException("no Android stand-in for " + _className + "." + member);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
