using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Solmevio.CoroutineTrees;
using Solmevio.Utils.Parsers.Conditional;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base for tests that touch the engine stand-in's static state: a fresh engine and a fresh
// persistent data folder per test.
public abstract class EngineTest : IDisposable
{
	// Runs the tree registered under "Trees/<name>" through the framework's tree runner, as the boot
	// runs its trees; dWait runs frames until the tree has ended.
	protected static bool ExecuteTree(string sName, Func<Func<bool>, bool> dWait)
	{
		GameObject goRunner = new GameObject("RenrenorCoroutineTrees");
		RenrenorCoroutineTreesConfig pConfig = goRunner.AddComponent<RenrenorCoroutineTreesConfig>();
		pConfig.CoroutineTreeResourcesPath = "Trees/";
		pConfig.Parser = new ConditionalParser();
		RenrenorCoroutineTrees pTrees = goRunner.AddComponent<RenrenorCoroutineTrees>();
		EngineHost.RunFrame();

		bool? bResult = null;
		Assert.True(pTrees.ExecuteTree(sName, sName, () => bResult = true, () => bResult = false, new Dictionary<string, object>()));
		Assert.True(dWait(() => bResult != null));
		return bResult.Value;
	}

	protected static string FindResources()
	{
		for (DirectoryInfo pDir = new DirectoryInfo(AppContext.BaseDirectory); pDir != null; pDir = pDir.Parent)
		{
			string sPath = Path.Combine(pDir.FullName, "001_PlayerNameValidation", "Resources");
			if (Directory.Exists(sPath))
			{
				return sPath;
			}
		}
		throw new DirectoryNotFoundException("001_PlayerNameValidation/Resources");
	}

	protected readonly string m_sDataPath;

	protected EngineTest()
	{
		EngineHost.Reset();
		// The segment tags are the game's static state: each test starts untagged.
		Solmevio.PlayerSegmentSystem.PlayerSegmentSystem.GetInstance().SetTags();
		m_sDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_sDataPath);
		EngineHost.PersistentDataPath = m_sDataPath;
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		try
		{
			Directory.Delete(m_sDataPath, true);
		}
		catch (IOException)
		{
		}
	}

	// Runs frames until the condition holds; iSleepMs lets real time pass for work on other threads.
	protected static bool RunUntil(Func<bool> dCondition, int iMaxFrames = 3000, int iSleepMs = 0)
	{
		for (int i = 0; i < iMaxFrames; ++i)
		{
			if (dCondition())
			{
				return true;
			}
			EngineHost.RunFrame();
			if (iSleepMs > 0)
			{
				Thread.Sleep(iSleepMs);
			}
		}
		return dCondition();
	}
}
