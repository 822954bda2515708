/*
 * Base for jump motors, exposing a done flag that subclasses set and clear.
 */
using UnityEngine;

public class JumpMovementMotor : MonoBehaviour 
{
    protected bool done;

    public bool Done { get { return done; } set { done = value; } }

}
