using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;

// The base of the job tests that play the Host program itself (`Host --data DIR`, as the README runs
// it), one process per start, the commands typed on its input; what it printed on the screen and
// what the device and the server stand-in saved are read back. A process per start is what makes a
// second start a new start: the game keeps much of its state in statics.
public abstract class HostJobsTest : IDisposable
{
	// The prompts of a new device's start: the log-in choice (a guest), the name, then the country;
	// and the settings popup, which shows the player's name.
	protected const string GUEST = "tap LoginWindow.OnClickGuest\nwait 3s\n";
	protected const string NAME = "type SelectNamePopup.m_inputName Runner\ntap SelectNamePopup.OnClickConfirm\nwait 1s\nscreen\n" +
		"tap GenericPopup.m_buttonConfirm\nwait 1s\ntap GenericPopup.m_buttonConfirm\nwait 2s\nscreen\n";
	protected const string COUNTRY = "tap SelectCountryPopup.OnClickCountryOption Brazil\ntap SelectCountryPopup.OnClickConfirm\nwait 1s\nscreen\n" +
		"tap GenericPopup.m_buttonConfirm\nwait 2s\n";
	protected const string SETTINGS = "tap MainMenuWindow.OnClickSettings\nwait 1s\nscreen\nquit\n";
	// A new player's first run, the tutorial: the intro is tapped away once its animation has
	// stopped; each step of the run stops it with a tip, tapped away (a first tap ends its fade-in);
	// the runner jumps the obstacle after the first; after the last the run is left for the menu.
	protected const string TIP = "tap TutorialPopup.OnClickBackground\nwait 2\ntap TutorialPopup.OnClickBackground\n";
	protected const string TUTORIAL = "wait 5s\ntap PlayIntroWindow.OnClick\nwait 10s\n" + TIP + "wait 0.2s\nkey Space 20\nwait 2s\n" + TIP + "wait 2.5s\n" + TIP +
		"wait 1s\ntap GameplayHUDWindow.OnClickPause\nwait 1s\ntap PausePopup.OnClickHome\nwait 1s\ntap GenericPopup.m_buttonConfirm\nwait 2s\n";
	// A new device's start up to the main menu, the screens it prints not counted.
	protected const string TO_MAIN_MENU = "wait 10s\n" + GUEST +
		"type SelectNamePopup.m_inputName Runner\ntap SelectNamePopup.OnClickConfirm\nwait 1s\ntap GenericPopup.m_buttonConfirm\nwait 1s\ntap GenericPopup.m_buttonConfirm\nwait 2s\n" +
		"tap SelectCountryPopup.OnClickCountryOption Brazil\ntap SelectCountryPopup.OnClickConfirm\nwait 1s\ntap GenericPopup.m_buttonConfirm\nwait 2s\n" + TUTORIAL;

	private readonly string m_sRoot = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "host-jobs-" + Guid.NewGuid().ToString("N"))).FullName;

	public virtual void Dispose()
	{
		try
		{
			Directory.Delete(m_sRoot, true);
		}
		catch (IOException)
		{
		}
	}

	protected string Device(string sName)
	{
		return Path.Combine(m_sRoot, sName);
	}

	// What the game logged during the device's last start (its --log file).
	protected string Log(string sDevice)
	{
		return File.ReadAllText(Device(sDevice) + ".log");
	}

	// One start of the Host on that device's data folder; the screens it printed, in order. Every
	// command must have been carried out (a refused one prints "! ...").
	protected string[] Play(string sDevice, string sScript, params string[] vArgs)
	{
		return PlayOutput(sDevice, sScript, vArgs).Split("-- frame ").Skip(1).ToArray();
	}

	// The same, all it printed.
	protected string PlayOutput(string sDevice, string sScript, params string[] vArgs)
	{
		ProcessStartInfo pStart = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		foreach (string sArg in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--data", Device(sDevice), "--log", Device(sDevice) + ".log" }.Concat(vArgs))
		{
			pStart.ArgumentList.Add(sArg);
		}
		using Process pHost = Process.Start(pStart);
		pHost.StandardInput.Write(sScript);
		pHost.StandardInput.Close();
		string sOutput = pHost.StandardOutput.ReadToEnd();
		Assert.True(pHost.WaitForExit(60000));
		Assert.Equal(0, pHost.ExitCode);
		Assert.DoesNotContain("\n! ", sOutput);
		return sOutput;
	}

	// The topmost open panel of a printed screen ("popup X", "window X").
	protected static string Top(string sScreen)
	{
		return string.Join(" ", sScreen.Split('\n')[1].Split(' ').Take(2));
	}

	protected XElement Profile(string sDevice)
	{
		return XDocument.Load(Path.Combine(Device(sDevice), "RenrenorProfileData.xml")).Root;
	}

	protected JsonElement ServerPlayers(string sDevice)
	{
		using JsonDocument pState = JsonDocument.Parse(File.ReadAllText(Path.Combine(Device(sDevice), "server", "state.json")));
		return pState.RootElement.GetProperty("Players").Clone();
	}

	protected XElement Saved(string sDevice, string sFile)
	{
		return XDocument.Load(Path.Combine(Device(sDevice), sFile + ".xml")).Root;
	}

	// A power-up's saved level and stock.
	protected (int, int) Powerup(string sDevice, string sName)
	{
		XElement pItem = Saved(sDevice, "RenrenorPowerupData").Descendants("Item").Single(e => (string)e.Element("PowerupName") == sName);
		return ((int)pItem.Element("CurrentLevel"), (int)pItem.Element("Quantity"));
	}

	// A saved wallet count: "SoftCurrency/Available", "HardCurrency/Advertisement"...
	protected int Wallet(string sDevice, string sCurrency, string sCount)
	{
		return (int)Saved(sDevice, "RenrenorWalletData").Element(sCurrency).Element(sCount);
	}

	// A start of the Host driven a few commands at a time: how long a runner lasts varies from run
	// to run, so the next commands wait for what the screen shows.
	protected sealed class Session : IDisposable
	{
		private const string DONE = "# done";
		private readonly Process m_pHost;

		public Session(string sDevice, params string[] vArgs)
		{
			ProcessStartInfo pStart = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			foreach (string sArg in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--data", sDevice, "--log", sDevice + ".log" }.Concat(vArgs))
			{
				pStart.ArgumentList.Add(sArg);
			}
			m_pHost = Process.Start(pStart);
		}

		// What the Host printed for the commands; every one must have been carried out.
		public string Run(string sCommands)
		{
			m_pHost.StandardInput.Write(sCommands + DONE + "\n");
			m_pHost.StandardInput.Flush();
			StringBuilder pText = new StringBuilder("\n");
			string sLine;
			while ((sLine = m_pHost.StandardOutput.ReadLine()) != null && sLine != "> " + DONE)
			{
				pText.AppendLine(sLine);
			}
			Assert.True(sLine != null, "the Host ended early:" + pText);
			Assert.DoesNotContain("\n! ", pText.ToString());
			return pText.ToString();
		}

		// The screen once it shows sText, looked at every half second of play, for at most fSeconds.
		public string WaitFor(string sText, float fSeconds)
		{
			string sScreen = "";
			for (float f = 0f; f < fSeconds && !sScreen.Contains(sText); f += 0.5f)
			{
				sScreen = Run("wait 0.5s\nscreen\n");
			}
			Assert.True(sScreen.Contains(sText), "no screen showed \"" + sText + "\" within " + fSeconds + "s:" + sScreen);
			return sScreen.Substring(sScreen.IndexOf("-- frame ", StringComparison.Ordinal));
		}

		public void Dispose()
		{
			if (!m_pHost.HasExited)
			{
				m_pHost.StandardInput.Write("quit\n");
				m_pHost.StandardInput.Close();
			}
			m_pHost.StandardOutput.ReadToEnd();
			Assert.True(m_pHost.WaitForExit(60000));
			Assert.Equal(0, m_pHost.ExitCode);
			m_pHost.Dispose();
		}
	}
}
