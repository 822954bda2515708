namespace Solmevio.RewardCenter
{
	/// <summary>
	/// OnSetItems is zero. Collecting has separate start and finish events. The other names are
	/// the ones the game listens to: a new reward list (NEW, REWARD_ALL_ITEM, REWARD_ADD_ITEM,
	/// RewardChange) and a finished collect, which removes the reward from the pending ones
	/// (REMOVE); REWARD_OBTAINED follows a successful collect only.
	/// </summary>
	public enum REWARD_EVENT
	{
		OnSetItems,
		OnItemCollectStart,
		OnItemCollectFinish,
		REWARD_OBTAINED,

		NEW = OnSetItems,
		REWARD_ALL_ITEM = OnSetItems,
		REWARD_ADD_ITEM = OnSetItems,
		RewardChange = OnSetItems,
		START_COLLECT = OnItemCollectStart,
		FINISH_COLLECT = OnItemCollectFinish,
		REMOVE = OnItemCollectFinish,
	}
}
