/*
 * Describes one pooled spawnable object: its cached transform and game object, its sprite
 * renderers, and their combined bounds. The item list is filled in the editor by scanning child
 * sprites. When enabled, it can randomly flip all sprites the same way and reactivate them.
 * SpawnRule uses the bounds and Index to place and number each spawn.
 */
using Solmevio.Editors;
using UnityEngine;

public class ObjectSpawnItem : MonoBehaviour, IEditorSerializable
{
	#region Properties

	public GameObject	CachedGameObject { get { if (this._cachedGameObject == null)	{ this._cachedGameObject = this.gameObject; }	return this._cachedGameObject ;	} }
	public Transform	CachedTransform  { get { if (this._cachedTransform == null)	{ this._cachedTransform  = this.transform; }	return this._cachedTransform ;	} }
	public Bounds		CachedBounds	 { get { return this.m_Bounds; } }

	#endregion

	[SerializeField]
	[Header("flexibility")]
	private	bool	CanFlipX;

	[SerializeField]
	private bool	CanFlipY;

	[SerializeField]
	private bool	ActiveSpritesOnEnable;

	[Header("optimization (do not change)")]

	[SerializeField]
	private Bounds				m_Bounds;
	
	[SerializeField]
	private Item[]				ItemList;
	
	[SerializeField]
	public int	Index;

	[System.Serializable]
	private class Item
	{
		public SpriteRenderer	m_SpriteRenderer;
		public GameObject		m_GameObject;
	}

	protected GameObject		_cachedGameObject;
	protected Transform			_cachedTransform;
	


	#region Life cycle

	private void OnEnable ()
	{
		if (ItemList == null || ItemList.Length <= 0) return;

		FlipSprite();
	}

	/// <summary>
	/// Both flips are drawn once and applied to every sprite, so all parts of the object mirror
	/// together.
	/// </summary>
	void FlipSprite()
	{
		bool x = Random.Range(0.0f, 1.0f) > 0.5f;
		bool y = Random.Range(0.0f, 1.0f) > 0.5f;

		foreach(Item item in ItemList)
		{
			if (this.CanFlipX) item.m_SpriteRenderer.flipX = x;
			if (this.CanFlipY) item.m_SpriteRenderer.flipY = y;
			if (this.ActiveSpritesOnEnable) item.m_GameObject.SetActive(true);
		}
	}
	#endregion
	
	#region Public interface

	/// <summary>
	/// Requires a non-empty ItemList, because it reads item zero. It then grows the first sprite's
	/// bounds to enclose all the others, including the first again.
	/// </summary>
	public void RecalculateBounds()
	{
		Bounds pBounds = ItemList[0].m_SpriteRenderer.bounds;
		for (int i = 0; i < ItemList.Length; i++)
		{
			pBounds.Encapsulate(ItemList[i].m_SpriteRenderer.bounds);
		}

		this.m_Bounds = pBounds;
	}
	#endregion

	#region IEditorSerializable Implementation
	
	public void SerializeInEditor()
	{
		this.ScanObjects(this.gameObject);
	}

	protected void ScanObjects(GameObject pGameObject)
	{
		// Passing true includes inactive children, so sprites hidden at scan time still count
		// toward the bounds.
		SpriteRenderer[] pRenderers = pGameObject.GetComponentsInChildren<SpriteRenderer>(true);
		this.ItemList = new Item[pRenderers.Length];
		for (int i = 0;i < pRenderers.Length; i++)
		{
			this.ItemList[i] = new Item()
			{
				m_SpriteRenderer = pRenderers[i],
				m_GameObject	 = pRenderers[i].gameObject
			};
		}

		this.RecalculateBounds();
	}
	#endregion

}
