/// <summary>
/// Fifty-nine constants with no explicit values, so each one's integer is its position counted from
/// 0, and OnApplicationPause (0) is the default. The MISSIONS comment and the blank lines do not
/// affect numbering: OnInitGame is 18 and OnMissionCompleted follows directly at 19, and
/// OnTapGlobalRanking ends the list at 58. Inserting or reordering members shifts every later
/// value, which matters wherever these constants are turned into integers.
/// </summary>
public enum GAME_TRIGGER
{
    OnApplicationPause,
    OnPreDataSave,
    OnStartLoadingGameplay,
    OnEndLoadingGameplay,
    OnStartLoadingMainMenu,
    OnEndLoadingMainMenu,
    OnPreloadFinish,
    OnDataDownloadStart,
    OnDataDownloadFinish,
    OnGameRestart,
    OnCountryChanged,
    OnPlayerDataReloaded,
    OnLanguageChange,
    OnPlayerRename,
    OnPowerupSelect,
    OnPowerupEnabled,
    OnPowerupDisabled,
    OnChangeGameCenterState,
    OnInitGame,

    //MISSIONS
    OnMissionCompleted,
    OnPartialMissionCompleted,
    OnMissionCollected,
    OnPowerupAcquired,
    OnDestroyObstacleWhileInvincible,


    OnHitObstacle,
    OnObstacleBecameVisible,
    OnItemObtained,
    OnPlayerJump,
    OnJumpAgain,
    OnMotorEnabled,
    OnPlayerOnDeath,
    OnResultsAnimationEnded,
    OnRetryConnectionStart,
    OnRetryConnectionFinish,
    OnSyncAccountStart,
    OnSyncAccountFinish,
    OnPowerupDataAddLevel,
    OnPowerupDataAddAmount,
    OnPowerupBought,
    OnPowerupWatched,
    OnShopItemBought,
    OnShopItemWatched,
    OnStoreChangeTab,
    OnTutorialPlatformTrigger,
    OnTransitionPlatformEnter,
    OnTutorialObstacle,
    OnTutorialStarted,
    OnTutorialCompleted,
    OnDistanceUpdated,
    OnFriendDistanceCompareSetFriends,
    OnClickButton,
    OnConsumableCountDown,
    OnIntroTriggerAnimation,
    OnSoftCurrencyUpdated,
    OnHardCurrencyUpdated,
    OnMusicVolumeChanged,
    OnFXVolumeChanged,
    OnTapFriendsRanking,
    OnTapGlobalRanking
}
