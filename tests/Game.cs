using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// One run of the game as the host runs it, in assemblies loaded afresh, so that each run
	/// starts with the game's static state new, as a new process would. Output is what the
	/// game, its stand-ins and the host print.
	/// </summary>
	public sealed class Game : IDisposable
	{
		readonly AssemblyLoadContext _context;
		readonly object _session;
		readonly StringWriter _output = new StringWriter();
		readonly TextWriter _console = System.Console.Out;

		public readonly string dataPath;

		public Game(string dataPath = null, int seed = 1, bool teaser = false)
		{
			this.dataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
			_context = new IsolatedContext();
			System.Console.SetOut(_output);
			string[] args = teaser ? new[] { "teaser", "--data", this.dataPath, "--seed", seed.ToString() } : new[] { "--data", this.dataPath, "--seed", seed.ToString() };
			_session = Activator.CreateInstance(type("Host", "Host.Session"), new object[] { args });
		}

		/// <summary>
		/// Settings as a previous run of the game would have saved them in the data folder.
		/// </summary>
		public static string savedSettings(params string[] lines)
		{
			string dataPath = Directory.CreateTempSubdirectory("game").FullName;
			File.WriteAllLines(Path.Combine(dataPath, "PlayerPrefs.txt"), lines);
			return dataPath;
		}

		public Type type(string assembly, string name)
		{
			return _context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, assembly + ".dll")).GetType(name, true);
		}

		/// <summary>
		/// Runs the commands and gives what was printed meanwhile.
		/// </summary>
		public string run(params string[] commands)
		{
			int start = _output.GetStringBuilder().Length;
			foreach(string command in commands) {
				_session.GetType().GetMethod("execute").Invoke(_session, new object[] { command });
			}
			return _output.ToString().Substring(start);
		}

		public string look()
		{
			return run("look");
		}

		/// <summary>
		/// Calls a static member of the game, its stand-ins or the host, as a test's own call.
		/// </summary>
		public object call(string assembly, string typeName, string method, params object[] args)
		{
			try {
				return type(assembly, typeName).GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(null, args);
			} catch(TargetInvocationException e) {
				throw e.InnerException;
			}
		}

		/// <summary>
		/// The component of a type on the active object at a path under the level.
		/// </summary>
		public object component(string path, string typeName)
		{
			return componentOf(call("Stubs", "UnityEngine.GameObject", "Find", "Level/" + path), typeName);
		}

		public object componentOf(object gameObject, string typeName)
		{
			return gameObject.GetType().GetMethod("GetComponent").MakeGenericMethod(type("DoodleRace", typeName)).Invoke(gameObject, null);
		}

		/// <summary>
		/// Calls an instance method of an object of the game, private ones too.
		/// </summary>
		public object invoke(object target, string method, params object[] args)
		{
			try {
				return target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
			} catch(TargetInvocationException e) {
				throw e.InnerException;
			}
		}

		public static object field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		/// <summary>
		/// A value of the game read through its members: a static member of the type, then each
		/// member named in the path ("instance.player.state").
		/// </summary>
		public object value(string typeName, string path, string assembly = "DoodleRace")
		{
			object target = null;
			Type targetType = type(assembly, typeName);
			foreach(string name in path.Split('.')) {
				const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy;
				PropertyInfo property = targetType.GetProperty(name, flags);
				target = property != null ? property.GetValue(target) : targetType.GetField(name, flags).GetValue(target);
				if(target == null) return null;
				targetType = target.GetType();
			}
			return target;
		}

		public void Dispose()
		{
			_session.GetType().GetMethod("end").Invoke(_session, null);
			System.Console.SetOut(_console);
			Assert.DoesNotContain("[exception]", _output.ToString());
		}

		class IsolatedContext : AssemblyLoadContext
		{
			public IsolatedContext() : base(true) { }

			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
				return File.Exists(path) && name.Name != "xunit.core" ? LoadFromAssemblyPath(path) : null;
			}
		}
	}
}
