using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Handles UI of collectables screen
/// </summary>
public class UICollectableManager : MonoBehaviour 
{
	/// <summary>
	/// Helper class to create collectables
	/// </summary>
	[System.Serializable]
	public class ItemFactory
	{
		/// <summary>
		/// UI element in which collectables will be created
		/// </summary>
		public Transform   parent;
        /// <summary>
        /// UI panel to scroll
        /// </summary>
        public UIScrollView panel;
        /// <summary>
        /// Grid to reposition panel
        /// </summary>
        public UIGrid       grid;
		/// <summary>
		/// Prefab of when collectable is acquired
		/// </summary>
		public GameObject  acquiredPrefab;
		/// <summary>
		/// Prefab of when collectable is not acquired
		/// </summary>
		public GameObject  availablePrefab;

		/// <summary>
		/// Instance a collectable based on its state
		/// </summary>
		/// <returns>The instanced collectable</returns>
		/// <param name="completed">If the collectable is complete or not.</param>
		public GameObject Create(bool completed)
		{
			// Spawned items are reset to unit scale at the parent's origin so the grid can lay
			// them out.
			GameObject item = Spawner.Spawn(completed ? acquiredPrefab : availablePrefab, Vector3.zero, Quaternion.identity, parent);
			
			item.transform.localScale    = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			item.name = "Item";
			return item;
		}
	}

	/// <summary>
	/// The factfactory.
	/// </summary>
	public ItemFactory factFactory;
	/// <summary>
	/// The picturefactory.
	/// </summary>
	public ItemFactory pictureFactory;
	/// <summary>
	/// The soundtrackfactory.
	/// </summary>
	public ItemFactory soundtrackFactory;
	/// <summary>
	/// The wallpaperfactory.
	/// </summary>
	public ItemFactory wallpaperFactory;

	/// <summary>
	/// The factories.
	/// </summary>
	private Dictionary<Collectable.Category, ItemFactory>  factories;
	/// <summary>
	/// The items.
	/// </summary>
	private List<GameObject> items;

	/// <summary>
	/// The checkbox.
	/// </summary>
	public UIToggle checkbox;
	/// <summary>
	/// The tab label.
	/// </summary>
	public UILabel tabLabel;
	/// <summary>
	/// The selected tab.
	/// </summary>
	private Item.Category selectedTab;
	/// <summary>
	/// The pop up.
	/// </summary>
	public CollectablePopUpInfo popUp;

	/// <summary>
	/// initialize variables.
	/// </summary>
	private void Awake()
	{
		items = new List<GameObject>();
		// Every Collectable.Category that reaches CreateItem needs a factory here. The dictionary
		// indexer throws KeyNotFoundException for a missing key.
		factories = new Dictionary<Collectable.Category, ItemFactory>();
		factories.Add(Collectable.Category.Fact,       factFactory);
		factories.Add(Collectable.Category.Picture,    pictureFactory);
		factories.Add(Collectable.Category.Soundtrack, soundtrackFactory);
		factories.Add(Collectable.Category.Wallpaper,  wallpaperFactory);
	}

	/// <summary>
	/// Populate collectables lists on screen
	/// </summary>
	private void Start()
	{
		Populate();
	}

	/// <summary>
	/// Update shown tab whenever the screen is shown
	/// </summary>
	/// <param name="go">The game object that represents the screen</param>
	private void OnCameraChanged(GameObject go)
	{
		if (gameObject != go)
			return;
		
			// Each time the screen is shown it opens on the facts tab with its scroll reset.
			ShowSecondScreen();
	}

	#region TabSelector
    private void ShowSecondScreen()
	{
		tabLabel.text = "FOREVER FACTS";
        factFactory.panel.ResetPosition();
	}
	
	private void ShowThirdScreen()
	{
		tabLabel.text = "SICK PICS";
        pictureFactory.panel.ResetPosition();
	}
	
	private void ShowFourthScreen()
	{
		tabLabel.text = "FAST TRACKS";
        soundtrackFactory.panel.ResetPosition();
	}
	
	private void ShowFifthScreen()
	{
		tabLabel.text = "BANDSCAPES";
        wallpaperFactory.panel.ResetPosition();
	}
	#endregion

	/// <summary>
	/// Show the specified collectable.
	/// </summary>
	/// <param name="collectable">Collectable to show.</param>
	public void ShowFact(FactCollectable collectable)
	{
		// Unity's bool test on objects also treats a destroyed collectable as missing.
		if (!collectable)
        	return;
		
			popUp.FactCollectable = collectable;
			// With DontRequireReceiver, SendMessage does nothing if no component here handles the
			// message.
			SendMessage("ShowFirstScreenAccumulative", SendMessageOptions.DontRequireReceiver);
    }

	/// <summary>
	/// Restores checkbox to initial value
	/// </summary>
	public void ResetCheckbox()
	{
		checkbox.value = true;
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	private void Clear()
	{
		foreach(GameObject go in items)
			Spawner.Destroy(go);
		
		items.Clear();
	}

	/// <summary>
	/// Populate screen with collectables.
	/// </summary>
	private void Populate()
	{
		// Clears first so repeated calls do not duplicate items.
		Clear();

		List<Collectable> collectables = CollectableManager.AllCollectables;
		
		// The second OrderBy is stable, so the final order is by ID length, then by ID within
		// equal lengths. For example, "2" comes before "10".
		collectables = collectables
                        .OrderBy(collectable => collectable.ID)
                        .ToList();
		collectables = collectables
						.OrderBy(collectable => collectable.ID.Length)
						.ToList();
		foreach(Collectable collectable in collectables)
			CreateItem(collectable);

		// Each grid is flagged to reposition once, after all items are added.
		factories.Values.ToList().ForEach(f => f.grid.repositionNow = true);
	}

	/// <summary>
	/// Create an item in the screen.
	/// </summary>
	/// <param name="collectable">Collectable to be created as an item.</param>
	private void CreateItem(Collectable collectable)
	{
        GameObject newItem = factories[collectable.Type].Create(collectable.Completed);
        CollectableInfo info = newItem.GetComponent<CollectableInfo>();
        info.Manager       = this;
        info.Collectable   = collectable;
        // Items are created inactive.
        newItem.SetActive(false);
        items.Add(newItem);
	}
}
