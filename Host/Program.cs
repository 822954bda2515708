// The start: `dotnet run --project Host [--data DIR] [--script FILE] [--log FILE] [--download] [--scene NAME]`.
// Plays the Unity player's part: sets up the scenes and the game server stand-in (GameScenes),
// loads the boot scene (or --scene SplashScene|RunnerTemplate) and runs frames, reading the
// device's commands (CommandInterpreter) from standard input or from a script. The game's log goes
// to standard error, or to --log FILE.
// --download: the settings files come from the game server stand-in (and are kept on the device).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	private const string USAGE = "usage: Host [--data DIR] [--script FILE] [--log FILE] [--download] [--scene SplashScene|RunnerTemplate]";

	public static int Main(string[] vArgs)
	{
		string sDataFolder = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
		string sScript = null;
		string sLog = null;
		string sScene = null;
		for (int i = 0; i < vArgs.Length; i++)
		{
			if (vArgs[i] == "--download")
			{
				GameScenes.DownloadSettings = true;
				continue;
			}
			string sValue = i + 1 < vArgs.Length ? vArgs[i + 1] : null;
			switch (vArgs[i])
			{
				case "--data":
					sDataFolder = sValue;
					break;
				case "--script":
					sScript = sValue;
					break;
				case "--log":
					sLog = sValue;
					break;
				case "--scene":
					sScene = sValue;
					break;
				default:
					Console.Error.WriteLine(USAGE);
					return 2;
			}
			if (sValue == null)
			{
				Console.Error.WriteLine(USAGE);
				return 2;
			}
			i++;
		}

		StreamWriter pLog = null;
		if (sLog != null)
		{
			pLog = new StreamWriter(sLog, false) { AutoFlush = true };
			Console.SetError(pLog);
		}

		GameServer.WebServer pServer = GameScenes.Setup(sDataFolder);
		Console.Out.WriteLine("game server at " + pServer.BaseUrl + ", data in " + EngineHost.PersistentDataPath);
		try
		{
			if (!GameScenes.LoadStart(sScene))
			{
				Console.Error.WriteLine(USAGE);
				return 2;
			}
			CommandInterpreter.RunFrame();

			CommandInterpreter pInterpreter = new CommandInterpreter(Console.Out);
			TextReader pInput = sScript != null ? new StreamReader(sScript) : Console.In;
			bool bEcho = sScript != null || Console.IsInputRedirected;
			string sLine;
			while (!EngineHost.IsQuitting && (sLine = pInput.ReadLine()) != null)
			{
				if (bEcho && sLine.Trim().Length > 0)
				{
					Console.Out.WriteLine("> " + sLine.Trim());
				}
				if (!pInterpreter.Execute(sLine))
				{
					break;
				}
			}
			if (!EngineHost.IsQuitting)
			{
				EngineHost.Quit();
				CommandInterpreter.RunFrame();
			}
			else if (!pInterpreter.QuitByCommand)
			{
				Console.Out.WriteLine("(the game quit)");
			}
		}
		finally
		{
			pServer.Stop();
			if (pLog != null)
			{
				pLog.Dispose();
			}
		}
		return 0;
	}
}
