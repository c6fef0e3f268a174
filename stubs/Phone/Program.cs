// The phone stand-in's start: `dotnet run --project stubs/Phone -- [--storage DIR] [--gauge SPEC]...
// [--bt off]`, then one command a line on standard input; the screen is printed after each.
using System;
using System.Collections.Generic;
using System.IO;

namespace Phone
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var storage = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gaugemonitor-phone");
			var gauges = new List<string>();
			var bluetooth = true;
			for (var i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--storage":
						storage = args[++i];
						break;
					case "--gauge":
						gauges.Add(args[++i]);
						break;
					case "--bt":
						bluetooth = args[++i] != "off";
						break;
					default:
						Console.Error.WriteLine("usage: Phone [--storage DIR] [--gauge NAME,MAC[,bonded][,thickness=MM][,velocity=M/S][,off]]... [--bt off]");
						return 2;
				}
			}

			var phone = new Handset(storage, gauges, bluetooth);
			Console.Write(phone.Start());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
					continue;
				Console.WriteLine("> " + line.Trim());
				Console.Write(phone.Execute(line));
				if (line.Trim() == "quit" || phone.Closed)
					break;
			}
			return 0;
		}
	}
}
