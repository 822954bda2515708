using System;
using System.IO;
using System.Reflection;
using PluginStandIns;
using UnityEngine;
using Xunit;

public class BootJobsTests : EngineTest
{
	private GameServer.WebServer m_pServer;
	private StringWriter m_pOut;
	private CommandInterpreter m_pDevice;

	public override void Dispose()
	{
		Quit();
		base.Dispose();
		ResetGameStatics();
		PluginServices.Reset();
	}

	private static void ResetGameStatics()
	{
		GameDataDownloader.Clear();
		typeof(GameDataDownloader).GetField("m_bIsDownloadFromServer", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		GameDataReaderUtility.ClearCache();
		PlayerDataManager.ClearInstance();
		GenericPopup.Clear();
	}

	private void Start()
	{
		Quit();
		EngineHost.Reset();
		ResetGameStatics();
		PluginServices.Reset();
		m_pServer = GameScenes.Setup(m_sDataPath);
		GameScenes.LoadBoot();
		CommandInterpreter.RunFrame();
		m_pOut = new StringWriter();
		m_pDevice = new CommandInterpreter(m_pOut);
	}

	private void Quit()
	{
		if (m_pServer != null)
		{
			if (!EngineHost.IsQuitting)
			{
				m_pDevice.Execute("quit");
			}
			m_pServer.Stop();
			m_pServer = null;
		}
	}

	private string Run(string sScript)
	{
		m_pOut.GetStringBuilder().Clear();
		foreach (string sLine in sScript.Split('\n'))
		{
			m_pOut.WriteLine("> " + sLine);
			m_pDevice.Execute(sLine);
		}
		return m_pOut.ToString();
	}

	[Fact]
	public void Explore()
	{
		StreamWriter pErr = new StreamWriter("/tmp/h27/explore-err.txt") { AutoFlush = true };
		Console.SetError(pErr);
		Start();
		string s = "";
		for (int i = 0; i < 10; i++)
		{
			s += Run("wait 1s\nscreen");
		}
		s += Run("type SelectNamePopup.m_inputName Runner\ntap SelectNamePopup.OnClickConfirm\nwait 1s\ntap GenericPopup.m_buttonConfirm\nwait 1s\ntap GenericPopup.m_buttonConfirm\nwait 2s\ntap SelectCountryPopup.OnClickCountryOption Brazil\ntap SelectCountryPopup.OnClickConfirm\nwait 1s\ntap GenericPopup.m_buttonConfirm\nwait 2s\nscreen");
		Console.Error.WriteLine("=== SECOND START");
		Start();
		CommandInterpreter.RunFrames(5);
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			Console.Error.WriteLine("obj " + o.name + " " + o.GetType().Name + " active=" + ((MonoBehaviour)o).gameObject.activeInHierarchy + " en=" + ((MonoBehaviour)o).enabled);
		}
		for (int i = 0; i < 10; i++)
		{
			s += Run("wait 1s\nscreen");
		}
		s += Run("tap MainMenuWindow.OnClickSettings\nwait 1s\nscreen");
		File.WriteAllText("/tmp/h27/explore.txt", s);
	}
}
