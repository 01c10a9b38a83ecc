using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Loads a scene of the host and runs script lines on it, keeping what it printed.
	/// </summary>
	public class Harness
	{
		readonly StringWriter output = new StringWriter();
		readonly ScriptRunner runner;

		public Harness(string scene)
		{
			runner = new ScriptRunner(output);
			Assert.True(runner.Load(scene));
		}

		public string Run(params string[] lines)
		{
			output.GetStringBuilder().Clear();
			foreach (string line in lines)
				runner.Run(line);
			return output.ToString();
		}

		public static T Find<T>(string name = null) where T : Component
		{
			return Object.FindObjectsOfType<T>(true).First(c => name == null || c.name == name);
		}
	}
}
