/*
 * Moves its object at a constant velocity, chosen at random within per-axis bounds on each enable,
 * while bobbing it up and down along a sine wave.
 */
using UnityEngine;

public class MoveToDirection : MonoBehaviour
{
	#region Members
	public Vector3 VelocityMin = new Vector3(-2f, 0,0);
	public Vector3 VelocityMax = new Vector3(-7f, 0,0);
	private MovementMotor PlayerMotor;
	private bool m_bGameIsRunning;
	
	private Transform t;
	private Vector3 Velocity;
	private float fLast = 0f;
	
	private float m_fCounterTime = 0f;
	#endregion
	#region Methods

    private void Awake()
    {
        this.PlayerMotor = GameManager.Player.MovementMotor;
		this.t = this.transform;

        GameCycle.OnGameInit += OnGameInit;
        GameCycle.OnGameOver += OnGameOver;
    }
	

	
	private void OnEnable()
	{
		this.m_fCounterTime = Random.Range(0, 1);
		this.Velocity = new Vector3(Random.Range(this.VelocityMin.x, this.VelocityMax.x), Random.Range(this.VelocityMin.y, this.VelocityMax.y), Random.Range(this.VelocityMin.z, this.VelocityMax.z));
	}
	
	private void Update()
	{
		this.m_fCounterTime += Time.deltaTime;
		float fCurv = Mathf.Sin(m_fCounterTime); 
		// fd is the change in sine since last frame with the sign flipped, so summed over frames
		// the height follows minus the sine of the counter. For example, from 0 to π/2 the object
		// drops by 1.
		float fd = this.fLast - fCurv; this.fLast = fCurv;
		
		Vector3 vNewPos = this.t.position;
		vNewPos += this.Velocity * Time.deltaTime;
		vNewPos.y += fd;
		
		this.t.position = vNewPos;
			
	}
	
	
	private void OnGameInit(GameMode mode)
	{
		this.m_bGameIsRunning = true;
	}
	
	
	private void OnGameOver()
	{
		this.m_bGameIsRunning = false;
	}
	#endregion
}
