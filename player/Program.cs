// The start: builds the scene, runs frames in real time and reads one typed command a line from
// stdin, echoing each with its result; quits at "quit", Application.Quit or the end of input.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Player
{
	public static class Program
	{
		public static void Main()
		{
			var lines = new BlockingCollection<string>();
			new Thread(() => {
				string line;
				while ((line = Console.ReadLine()) != null)
					lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();

			Stubs.GameServer.Start();
			Runner.Boot(Scene.Build);
			while (!Runner.Quitted) {
				string line;
				if (lines.TryTake(out line)) {
					Console.WriteLine("> " + line);
					Console.WriteLine(Runner.Execute(line));
				} else if (lines.IsCompleted) {
					Console.WriteLine(Runner.Execute("quit"));
				} else {
					Runner.Frame();
				}
			}
		}
	}
}
