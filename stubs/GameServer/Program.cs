// Stand-in for the game's server: command line entry (--port <n>, --currency <path>).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Starts the server and runs until the process is killed.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8080;
			string currency = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[++i]);
				else if (args[i] == "--currency") currency = File.ReadAllText(args[++i]).Trim();
			}
			var server = new Server(port) { Currency = currency, Log = Console.WriteLine };
			server.Start();
			Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
