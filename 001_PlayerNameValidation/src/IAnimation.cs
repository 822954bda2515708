/*
 * Base for coroutine animations: Animate runs the steps, Skip jumps to the end, and Done reports
 * completion.
 */
using System.Collections;
using UnityEngine;

public abstract class IAnimation
{
	public int updateSeconds;

	protected float delta = 0.02f;

	protected bool done;

	public bool Done
	{
		get
		{
			return this.done;
		}
	}

	public abstract IEnumerator Animate();

	
	public abstract void Skip();
}
