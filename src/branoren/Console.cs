using System;
using System.Collections.Generic;

/// <summary>
/// The game's debug console, in the global namespace so that every file finds it: traces while
/// DEBUG is on, warnings and errors always, and typed lines handed to the registered command
/// callback.
/// </summary>
public class Console {

	public static bool DEBUG = true;
	public static bool visible = true;

	private static readonly Console _instance = new Console();
	private static Action<string[]> _executeCommandCallback;

	private readonly List<string> _lines = new List<string>();

	public static Console instance {
		get {
			return _instance;
		}
	}

	public static void trace(string message) {
		if(DEBUG) {
			write(message);
		}
	}

	public static void warning(string message) {
		write("warning: " + message);
	}

	public static void error(string message) {
		write("error: " + message);
	}

	public static void setExecuteCommandCallback(Action<string[]> callback) {
		_executeCommandCallback = callback;
	}

	/// <summary>
	/// Runs a typed line: its words go to the command callback.
	/// </summary>
	public static void execute(string line) {
		string[] commandArgs = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(commandArgs.Length > 0 && _executeCommandCallback != null) {
			_executeCommandCallback(commandArgs);
		}
	}

	public void clear() {
		_lines.Clear();
	}

	private static void write(string line) {
		_instance._lines.Add(line);
		System.Console.WriteLine(line);
	}
}
