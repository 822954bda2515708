/*
 * Places a flag obstacle showing a friend's picture where that friend's best run ended, as the
 * level builds platforms. A trigger hands over an array of friend profiles. CreateFriendObstacle
 * is then called per platform and walks that array in order, spawning at most one obstacle per
 * call and remembering the last distance it placed or passed. Game start clears the array and both
 * counters, so friends must be set after the run begins. The picture is fetched through the
 * download utility onto a hidden placeholder and copied to the obstacle once loaded.
 */
using UnityEngine;
using LitJson;
using Solmevio.Utils;
using Solmevio.Trigger;
using Solmevio.Web;


public class GameFrindDistancController 
	: MonoBehaviour
{
	
	#region Members
	
	private UIViewProfileData[] m_pCurrentUIViewProfileData = null;
	
	private int m_iCurrentFriendIdx = 0;
	private int m_iLastDistanceCheck = 0;
		
	#endregion
	
	private UIViewProfileData CurrentFriend
	{
		get {
			if(this.m_pCurrentUIViewProfileData == null || this.m_iCurrentFriendIdx >= this.m_pCurrentUIViewProfileData.Length)
				return null;
			
			return this.m_pCurrentUIViewProfileData[m_iCurrentFriendIdx];
		}
	}
	
	void Awake()
	{
		GameCycle.OnGameInit += GameCycle_OnGameInit;
		GameCycle.OnGameOver += GameCycle_OnGameOver;
		GameCycle.OnGameQuit += GameCycle_OnGameQuit;
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnFriendDistanceCompareSetFriends, OnFriendDistanceCompareSetFriends);
	}
	
	public void OnDestroy()
	{
		GameCycle.OnGameInit -= GameCycle_OnGameInit;
		GameCycle.OnGameOver -= GameCycle_OnGameOver;
		GameCycle.OnGameQuit -= GameCycle_OnGameQuit;
		RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnFriendDistanceCompareSetFriends, OnFriendDistanceCompareSetFriends);
	}
	
	/// <summary>
	/// Checks whether to spawn a friend obstacle, specified relative to given platform.
	/// </summary>
	public PlatformInteractionObject CreateFriendObstacle(PlatformPosition pPlatform)
	{
		
		if(this.m_pCurrentUIViewProfileData != null && this.CurrentFriend != null) {
			// -- Check if the friend is on the current platform.
			int iCurrentPlatformLeft = GameManager.GameJudge.DistanceFrom(pPlatform.WorldBegin());
			int iCurrentPlatformRight = iCurrentPlatformLeft + (int)pPlatform.Width();
			int iFriendDistance = CurrentFriend.GetProfileData().BestRun;
			// Example: with last check 0, a platform starting at distance 300 and 100 wide gives a
			// right edge of 400, so a friend whose best run is 350 spawns here. One at 450 waits,
			// and since friends are taken in array order, every later entry waits behind it.
			if(iFriendDistance > this.m_iLastDistanceCheck
				&& iFriendDistance < iCurrentPlatformRight)
			{
				// -- Create the flag that represents the friend.
				Vector3 vec = GameplayCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(Screen.width*0.9f, Screen.height*0.9f, GameplayCamera.Instance.offset.z));
				
				Texture tex = CurrentFriend.GetPlayerImage();
				
				Vector3 vPos = pPlatform.cachedTransform.position;
				
				// The best-run distance is written straight into world x, and the height comes
				// from the point 90% up the screen.
				vPos.x = iFriendDistance;
				vPos.y += vec.y;
				
				// kinda ugly but must be in front of the coins/powerups which are also its children
				vPos.z -= 0.1f;		
				
				PlatformInteractionObject pObstacleGO = PlatformObjectManager.Spawn("AirFriendObstacle", vPos, null);
				
				
				FriendObstacleBehaviour pFriendObstacleBehaviour = (FriendObstacleBehaviour)pObstacleGO;
				if(pFriendObstacleBehaviour != null)
				{
					this.SetFriendTexture(pFriendObstacleBehaviour, this.CurrentFriend);
				}
				
				// Recording this distance means any later friend at the same or a shorter distance
				// is skipped rather than spawned.
				this.m_iLastDistanceCheck = iFriendDistance;
				this.m_iCurrentFriendIdx++;
				return pFriendObstacleBehaviour;
			}
			else if(iFriendDistance <= this.m_iLastDistanceCheck)
			{
				// A friend not past the last placed distance is skipped so later friends can follow.
				this.m_iCurrentFriendIdx++;
			}
		}
		else
		{
			// -- Check for the next platform
			this.m_iLastDistanceCheck = GameManager.GameJudge.DistanceFrom(pPlatform.WorldEnd());
		}
		return null;
	}
	
	private void OnFriendDistanceCompareSetFriends(RenrenorTriggerEvent pEvt)
	{
		this.m_iCurrentFriendIdx = 0;
		this.m_iLastDistanceCheck = 0;
		
		var pParams = pEvt.GetParams();
		// Without parameters the counters still reset, but the previous friend array is kept.
		if(pParams != null && pParams.Length > 0)
			this.m_pCurrentUIViewProfileData = (UIViewProfileData[])pParams[0];
	}
	
	private void GameCycle_OnGameInit(GameMode obj)
	{
		this.m_iCurrentFriendIdx = 0;
		this.m_iLastDistanceCheck = 0;
		this.m_pCurrentUIViewProfileData = null;
			
	}
	
	private void GameCycle_OnGameQuit()
	{
	}
	
	private void GameCycle_OnGameOver()
	{
	}
	
	protected void SetFriendTexture(FriendObstacleBehaviour pFriend, UIViewProfileData pViewProfile)
	{
		if(pViewProfile == null)
			return;
		
		// The hidden placeholder exists only as the download target; it is destroyed once its
		// texture has been handed to the obstacle.
		GameObject pDummy = new GameObject("UI FriendDummy"); 
		UITexture pTexture = pDummy.AddComponent<UITexture>();
		pDummy.gameObject.SetActive(false);
		
		var pCallback = new UtilityWWW.Callback(
				delegate(IObjectToLoad loadedImage)
		{		
			if (loadedImage.GetLoadState() == UtilityWWW.LOAD_STATE.LOADED || loadedImage.GetLoadState() == UtilityWWW.LOAD_STATE.FROM_CACHE) 
			{
				pFriend.SetTexture(pTexture.mainTexture);
				GameObject.Destroy(pDummy);
			}
		}
		);
		
		var strPictureURL = pViewProfile.GetProfileData().ImageUrl;
		ImageToDownload pImgToNgui = new ImageToDownload(pDummy, strPictureURL, pCallback);
		UtilityWWW.ADD_RESULT iResult = UtilityWWW.AddToList(pImgToNgui);
		// When the image is already cached, the texture is copied and the placeholder destroyed
		// right away instead of in the callback.
		if(iResult == UtilityWWW.ADD_RESULT.ALREADY_IN_CACHE) {
			pFriend.SetTexture(pTexture.mainTexture);
			GameObject.Destroy(pDummy);
		}
		
	}
	
	
	
}
