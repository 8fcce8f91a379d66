// The stand-in player that does the engine's part: it reads the settings and runs an input script.
using System;
using System.Globalization;
using System.IO;

namespace Player
{
	public static class Program
	{
		const string Usage = "usage: Player [--size WxH] [--dpi N] [--memory MB] [--data DIR] [--seed N] [--hosts host=addr:port,...] [SCRIPT | -]";

		public static int Main(string[] args)
		{
			var s = new Settings();
			string script = "-";
			for (int i = 0; i < args.Length; i++)
			{
				string Value() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(Usage);
				int Int(string v) => int.Parse(v, CultureInfo.InvariantCulture);
				switch (args[i])
				{
					case "--size":
						string[] wh = Value().ToLowerInvariant().Split('x');
						if (wh.Length != 2) throw new ArgumentException(Usage);
						s.Width = Int(wh[0]);
						s.Height = Int(wh[1]);
						break;
					case "--dpi": s.Dpi = float.Parse(Value(), CultureInfo.InvariantCulture); break;
					case "--memory": s.Memory = Int(Value()); break;
					case "--data": s.DataPath = Value(); break;
					case "--seed": s.Seed = Int(Value()); break;
					case "--hosts": s.HostMap = Value(); break;
					case "-h": case "--help": Console.WriteLine(Usage); return 0;
					default:
						if (args[i].StartsWith("--")) throw new ArgumentException("unknown option " + args[i] + "\n" + Usage);
						script = args[i];
						break;
				}
			}

			var player = new GamePlayer(s);
			using (TextReader reader = script == "-" ? Console.In : new StreamReader(script))
				player.Run(reader);
			return 0;
		}
	}
}
