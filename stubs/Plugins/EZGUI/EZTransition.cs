// Stand-in for the EZ GUI plug-in: a control-state transition. OnAnimEnd is the completion
// delegate of the animations started for it; it counts how many of them have ended.
[System.Serializable]
public class EZTransition
{
	public int endedCount;

	public void OnAnimEnd(EZAnimation anim)
	{
		++endedCount;
	}
}
