/*
 * Base component holding a motor type and a player, with overridable start and stop hooks.
 */
using UnityEngine;

public class BaseMotor : MonoBehaviour 
{
	public Motors.MotorType m_MotorType;
	public RunnerPlayer m_RunnerPlayer; 
	virtual public void StartMotor()
	{}

	virtual public void StopMotor()
	{}
}
