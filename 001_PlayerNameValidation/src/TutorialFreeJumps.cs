/*
 * When the player enters this trigger, jump button presses go to the move controller. That routing
 * ends when the game mode changes to Normal.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TutorialFreeJumps : MonoBehaviour
{
    public MoveController moveController;

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        GameContentManager.OnJumpButton += moveController.OnJumpPress;
        GameCycle.OnGameModeChanged += OnGameModeChanged;
    }

    void OnGameModeChanged(GameMode gameMode)
    {
        if (gameMode == GameMode.Normal) 
        {
            GameContentManager.OnJumpButton -= moveController.OnJumpPress;
        }
    }
}
