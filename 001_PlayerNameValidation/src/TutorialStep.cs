/*
 * Base for tutorial steps driven by a trigger collider. The player entering opens the dialog with
 * the step text. Exiting closes the dialog, and when the step is marked last it first switches the
 * game to Normal mode.
 */
using UnityEngine;


[RequireComponent(typeof(BoxCollider))]
public abstract class TutorialStep : MonoBehaviour
{

    public UITutorialManager tutorialHud;
    public bool isTheLast;
    public bool freeze;
    public string text;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        StepEnter();
    }

    protected virtual void StepEnter()
    {
        tutorialHud.OpenDialog(text);
    }

    protected virtual void StepExit()
    {
        if (isTheLast) 
            GameCycle.ChangeGameMode(GameMode.Normal);        
        
        tutorialHud.CloseDialog();
    }
}
