/*
 * On-screen test panel. Two buttons flip test flags stored in PlayerPrefs, which other code can
 * read through the static properties. A third button asks every registered store to consume one
 * fixed product, logging each store and any error.
 */
using UnityEngine;

public class IAPShopTest : MonoBehaviour 
{
	#region Properties
	public static bool ForceStopOnSynch
	{
		// Flags are stored as ints, 1 for true and 0 for false; a missing key reads as false.
		get { return PlayerPrefs.GetInt("TEST_ForceStopOnSynch", 0) > 0; }
		set { PlayerPrefs.SetInt("TEST_ForceStopOnSynch", value ? 1 : 0); }
	}
	
	public static bool ForceStopOnValidation
	{
		get { return PlayerPrefs.GetInt("TEST_ForceStopOnValidation", 0) > 0; }
		set { PlayerPrefs.SetInt("TEST_ForceStopOnValidation", value ? 1 : 0); }
	}
	
	#endregion Properties
	
	#region Methods
	
	private Rect[] rects = new Rect[]{
		new Rect(0, 50, 200, 70)
		,new Rect(0, 120, 200, 70)
		,new Rect(0, 190, 200, 70)
		,new Rect(0, 260, 200, 70)
		,new Rect(0, 330, 200, 70)
		,new Rect(0, 400, 200, 70)
	};
	
	void OnGUI() 
	{
		int i = 0;
		if (GUI.Button(rects[i++] , "ForceStopOnSynch[" + ForceStopOnSynch + "]")) { ForceStopOnSynch = !ForceStopOnSynch; }
		if (GUI.Button(rects[i++] , "ForceStopOnValidation[" + ForceStopOnValidation + "]")) { ForceStopOnValidation = !ForceStopOnValidation; }
		
		if (GUI.Button(rects[i++], "Try consume StarterPack"))
		{
			var pProductId = "com.solmeviogames.olympicrunner.starterchest";
			
			for(int i2 = 0; i2 < RenrenorDirect.Store.Storessssss.Count; i2++)
			{
				Debug.Log("stoer: " + RenrenorDirect.Store.Storessssss[i2].ToString());
				// The cast throws for a store that is not the Unity IAP type. The catch logs it
				// and the loop goes on to the next store.
				try {
					var pStore = (RenrenorUnityIAP)RenrenorDirect.Store.Storessssss[i2];
					if(pStore != null)
						pStore.ConsumeProduct(pProductId);
					else
						Debug.Log("nulao..");
				}
				catch(System.Exception _pE) {
					Debug.Log("exception: " + _pE.Message);
				}
				
			}
		}
	}
	
	#endregion Methods
}
