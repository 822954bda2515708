namespace Solmevio.RewardCenter
{
	/// <summary>
	/// OnSetItems is zero. Collecting has separate start and finish events.
	/// </summary>
	public enum REWARD_EVENT
	{
		OnSetItems,
		OnItemCollectStart,
		OnItemCollectFinish
	}
}
