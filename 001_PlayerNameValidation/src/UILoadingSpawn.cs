/*
 * Passes itself and its transform to GameUtility.InitLoadingSprite once, on Start.
 */
using UnityEngine;

public class UILoadingSpawn : MonoBehaviour
{
	protected void Start()
	{
		GameUtility.InitLoadingSprite(this, transform);
	}
}
