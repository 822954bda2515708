/*
 * Sets up a Normal game from bundled data. Awake loads balance data from a resource plus powerup
 * and pickup data, then Start opens the HUD, preloads the game and starts it.
 */
using Solmevio.Patterns;
using UnityEngine;

public class LoadLocalXml : MonoBehaviour 
{
    private void Awake()
    {
        var pTextAsset = (TextAsset)Resources.Load("GameSettings/" + GameDataDownloader.FILES.BalanceInfo, typeof(TextAsset));
        SingletonClass<BalanceDataManager>.Instance.LoadXml(pTextAsset.text, true);
        SingletonClass<PowerupDataManager>.Instance.LoadXmlData();
        SingletonClass<PlatformPickupManager>.Instance.LoadXmlData();
    }
	
	private void Start () 
	{
		UIWindowManager.OpenWindow<GameplayHUDWindow>();

		GameCycle.PreloadGame(GameMode.Normal);
        GameCycle.InitGame(GameMode.Normal);
		
	}
}
