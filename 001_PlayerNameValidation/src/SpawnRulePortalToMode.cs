/*
 * Places a single portal at the end of the last platform of the rule's floors. It only allows this
 * where FloorManager permits a portal for the player's position, and it tells FloorManager about
 * each spawn.
 */
using UnityEngine;

[System.Serializable]
public class SpawnRulePortalToMode : SpawnRule
{
	public bool AmIAPortal;

	private MovementMotor PlayerMotor;

	public override void Initialize(GameObject pRoot, LevelObjectSpawner pOwner)
	{
		base.Initialize(pRoot, pOwner);
		PlayerMotor = GameManager.Player.MovementMotor;
	}

	public override bool CanSpawn(Vector3 vPosition)
	{
	    // Ignores the given spawn point and checks the player's current position instead.
	    return FloorManager.AllowedToShowModPortal(PlayerMotor.cachedTransform.position);
	}
    
    public override ObjectSpawnItem Spawn(ObjectSpawnItem pLastSpawn, ref Vector3 vLastSpawnPoint)
    {
        int iIndex      = Random.Range(0, this.SpawnPoolList.Length);
        Vector3 vDistance= this.EndSpawnArea.position - this.StartSpawnArea.position;

        ObjectSpawnItem item = this.SpawnPoolList[iIndex].Spawn<ObjectSpawnItem>(Vector3.zero);
		Vector3 point = new Vector3(Random.Range(0.0f, vDistance.x) + this.StartSpawnArea.position.x,
                                    Random.Range(0.0f, vDistance.y) + this.StartSpawnArea.position.y,
                                    Random.Range(0.0f, vDistance.z) + this.StartSpawnArea.position.z);

        // Falls back to the running spawn point when no platform of these floors exists.
        Vector3? width = PlatformManager.GetLastPlatform(FloorType);
        if (width.HasValue)
        {
            point.x = width.Value.x;
        }
        else
        {
            point.x = vLastSpawnPoint.x;   
        }
        

        if (FollowPlatformYPosition)
        {
            point.y = this.GetPositionFollowingPlatform(point);
        }
        
        item.CachedTransform.position = point;
        // Unlike the base rule, no bounds or index are used. The next point is just the portal's X
        // plus the random gap.
        point.x += Random.Range(SpawnRandomRangeX.x, SpawnRandomRangeX.y);

		vLastSpawnPoint = point;

		// we need to update manager for the floor restrictions. Every portal spawned is considered a floor transition!
		FloorManager.ElevatorShowed(point);

		return item;
    }
}
