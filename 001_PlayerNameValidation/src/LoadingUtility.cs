using System;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.Spawnpool;

/// <summary>
/// Static cache of spinner instances, one per string key. The Component overloads use the instance
/// ID as the key.
/// </summary>
public abstract class LoadingUtility
{
	protected LoadingUtility()
	{ }

	/// <summary>
	/// Entries may be null when the pool, prefab or component is missing. GetSprite tries to create
	/// those again on the next call.
	/// </summary>
	protected static readonly Dictionary<string, UISpriteAnimation> m_dSprites = new Dictionary<string, UISpriteAnimation>();

	/// <summary>
	/// Gets the pool.
	/// </summary>
	/// <returns>The pool.</returns>
	public static SpawnPool GetPool()
	{
		return PoolManager.GetInstance().GetPool<SpawnPool>("LoadingSpritePool");
	}

	/// <summary>
	/// Sets the visibility.
	/// </summary>
	/// <returns>The visible.</returns>
	/// <param name="sKey">S key.</param>
	/// <param name="bVisible">If set to <c>true</c> b visible.</param>
	/// <param name="bWithFade">If set to <c>true</c> b with fade.</param>
	public static UISpriteAnimation SetVisible(string sKey, bool bVisible, bool bWithFade = false)
	{
		UISpriteAnimation pSpriteAnimation = GetSprite(sKey);
		if (pSpriteAnimation != null)
		{			
			if (bVisible)
			{
				pSpriteAnimation.gameObject.SetActive(true);

				UISprite pSprite = pSpriteAnimation.GetSprite();
				if (pSprite != null)
				{
					// Stops any running alpha animation so an earlier fade cannot override this
					// one.
					EZAnimator.instance.Stop(pSprite, EZAnimation.ANIM_TYPE.Alpha);

					if(bWithFade)
					{
						// Fades the alpha from 0 to 1 over 0.2 seconds.
						float fFadeTime = 0.2f;
						ClbFade.DoAlpha(pSprite, EZAnimation.ANIM_MODE.FromTo, 0, 1, new EZAnimation.Interpolator(EZAnimation.linear), 
						                fFadeTime, 0);
					}
				}
			}
			else
			{
				pSpriteAnimation.gameObject.SetActive(false);
			}
		}

		return pSpriteAnimation;
	}

	/// <summary>
	/// Sets the visibility.
	/// </summary>
	/// <returns>The visible.</returns>
	/// <param name="pComponent">P component.</param>
	/// <param name="bVisible">If set to <c>true</c> b visible.</param>
	/// <param name="bWithFade">If set to <c>true</c> b with fade.</param>
	public static UISpriteAnimation SetVisible(Component pComponent, bool bVisible, bool bWithFade = false)
	{
		if (pComponent == null)
		{
			return null;
		}

		// Maps to the same sprite as the string overload called with this ID, for example "-1234".
		string sKey = pComponent.GetInstanceID().ToString();
		return SetVisible(sKey, bVisible, bWithFade);
	}


	/// <summary>
	/// Gets the sprite.
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="sKey">S key.</param>
	public static UISpriteAnimation GetSprite(string sKey)
	{
		UISpriteAnimation pSpriteAnimation = null;
		if (m_dSprites.TryGetValue(sKey, out pSpriteAnimation) == true && pSpriteAnimation != null)
		{
			//Do nothing. It's already there!
		}
		else
		{
			SpawnPool pPool = GetPool();
			if (pPool != null && pPool.GetPrefab() != null)
			{
				// The object is instantiated from the pool's prefab, not spawned from the pool.
				// Instances stay in m_dSprites.
				GameObject pLoadingObj = UnityEngine.Object.Instantiate(pPool.GetPrefab()) as GameObject;
				pSpriteAnimation = pLoadingObj.GetComponent<UISpriteAnimation>();
				if(pSpriteAnimation == null)
				{
					// A prefab without UISpriteAnimation is destroyed, and null is cached for this
					// key.
					UnityEngine.Object.Destroy(pLoadingObj);
				}
			}

			m_dSprites[sKey] = pSpriteAnimation;
		}

		return pSpriteAnimation;
	}

	/// <summary>
	/// Inits the sprite.
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="sKey">S key.</param>
	/// <param name="tTarget">T target.</param>
	/// <param name="vOffset">V offset.</param>
	public static UISpriteAnimation InitSprite(string sKey, Transform tTarget, Vector3? vOffset = default(Vector3?))
	{
		UISpriteAnimation pSpriteAnim = null;
		if (tTarget != null)
		{
			// Read before GetSprite, so a newly created spinner starts hidden and an existing one
			// keeps its visibility.
			bool isVisible = IsVisible(sKey);

			pSpriteAnim = GetSprite(sKey);
			if (pSpriteAnim != null)
			{
				Transform tLoadingTransform = pSpriteAnim.transform;

				Transform tTargetTransformParent = tTarget.parent;
				if(tTargetTransformParent != null)
				{
					// When the target has a parent, the spinner becomes the target's sibling, and
					// vOffset is local to that parent.
					tLoadingTransform.parent = tTargetTransformParent;
				}
				else
				{
					tLoadingTransform.parent = tTarget;
				}

				tLoadingTransform.localScale = Vector3.one;
				tLoadingTransform.localPosition = vOffset ?? Vector3.zero;
				pSpriteAnim.gameObject.SetActive(isVisible);
			}
		}

		return pSpriteAnim;
	}

	/// <summary>
	/// Inits the sprite.
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="pComponent">P component.</param>
	/// <param name="tTarget">T target.</param>
	/// <param name="vOffset">V offset.</param>
	public static UISpriteAnimation InitSprite(Component pComponent, Transform tTarget, Vector3? vOffset = default(Vector3?))
	{
		// pComponent must not be null here, unlike in SetVisible.
		string sKey = pComponent.GetInstanceID().ToString();
		return InitSprite(sKey, tTarget, vOffset);
	}

	/// <summary>
	/// Determines whether this instance is visible the specified sKey.
	/// </summary>
	/// <returns><c>true</c> if this instance is visible the specified sKey; otherwise, <c>false</c>.</returns>
	/// <param name="sKey">S key.</param>
	public static bool IsVisible(string sKey)
	{
		UISpriteAnimation pSpriteAnim = null;
		if (m_dSprites.TryGetValue(sKey, out pSpriteAnim) == true && pSpriteAnim != null)
		{
			if (pSpriteAnim.gameObject.activeSelf == true)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Determines whether this instance is visible the specified pComponent.
	/// </summary>
	/// <returns><c>true</c> if this instance is visible the specified pComponent; otherwise, <c>false</c>.</returns>
	/// <param name="pComponent">P component.</param>
	public static bool IsVisible(Component pComponent)
	{
		// pComponent must not be null here.
		string sKey = pComponent.GetInstanceID().ToString();
		return IsVisible(sKey);
	}
}
