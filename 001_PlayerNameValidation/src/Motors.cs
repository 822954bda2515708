using UnityEngine;
using System;

/// <summary>
/// Holds the player's motors and says which one drives the player. Changing the motor type stops
/// the BaseMotors of the old type, starts those of the new one and tells every listener (the
/// special motors switch themselves on or off by it). Each run starts on the default motor.
/// </summary>
public class Motors : MonoBehaviour
{
	public enum MotorType
	{
		Default,
		TapToMove,
		LongJump,
		Jetpack
	}

	public static event Action<MotorType> OnMotorChanged;

	private MotorType m_eCurrentMotor = MotorType.Default;

	private void Awake()
	{
		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameModeChanged += OnGameModeChanged;
	}

	private void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameModeChanged -= OnGameModeChanged;
	}

	public void ChangeMotor(MotorType eMotorType)
	{
		MotorType eLast = m_eCurrentMotor;
		m_eCurrentMotor = eMotorType;

		foreach (BaseMotor pMotor in GetComponentsInChildren<BaseMotor>(true))
		{
			if (pMotor.m_MotorType == eLast && eLast != eMotorType)
			{
				pMotor.StopMotor();
			}
			else if (pMotor.m_MotorType == eMotorType && eLast != eMotorType)
			{
				pMotor.StartMotor();
			}
		}

		if (OnMotorChanged != null)
		{
			OnMotorChanged(eMotorType);
		}
	}

	private void OnGameInit(GameMode eMode)
	{
		ChangeMotor(MotorType.Default);
	}

	/// <summary>
	/// Back in normal play the special motors stop.
	/// </summary>
	private void OnGameModeChanged(GameMode eMode)
	{
		if (eMode == GameMode.Normal)
		{
			ChangeMotor(MotorType.Default);
		}
	}
}
