/// <summary>
/// A tutorial step that sends jump presses to the move controller and closes on the first press
/// down. On landing it stops sending jumps to the controller, stops listening for landing and
/// clears the motor's jump flag.
/// </summary>
public class TutorialJumpStep : TutorialStep
{
    public MoveController moveController;
    
    protected override void StepEnter()
    {
        base.StepEnter();
        GameContentManager.OnJumpButton += OnJumpPress;
        GameContentManager.OnJumpButton += moveController.OnJumpPress;
        moveController.motor.OnGrounded += OnGrounded;

    }

    protected override  void StepExit()
    {
        base.StepExit();
        GameContentManager.OnJumpButton -= OnJumpPress;
    }

    void OnJumpPress(bool press)
    {
        if(press)
            StepExit();
    }

    void OnGrounded()
    {
        GameContentManager.OnJumpButton -= moveController.OnJumpPress;
        moveController.motor.OnGrounded -= OnGrounded;
        moveController.motor.Jump = false;
    }
}
