using System;
using System.IO;

namespace Host
{
	/// <summary>
	/// The start: dotnet run --project host -- SCENE [SCRIPT] [Unity command line]. Builds the
	/// scene, runs the script (a file, or standard input), prints what the game logs.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("usage: host SCENE [SCRIPT] [-screen-fullscreen 0 -screen-width W -screen-height H]");
				return 2;
			}
			ScriptRunner runner = new ScriptRunner(Console.Out);
			if (!runner.Load(args[0]))
			{
				Console.Error.WriteLine("Unknown scene " + args[0] + " (Launcher, World)");
				return 2;
			}
			TextReader script = args.Length > 1 && !args[1].StartsWith("-") ? new StreamReader(args[1]) : Console.In;
			string line;
			while (!runner.stopped && (line = script.ReadLine()) != null)
			{
				runner.Run(line);
			}
			return 0;
		}
	}
}
