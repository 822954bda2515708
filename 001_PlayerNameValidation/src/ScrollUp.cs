/*
 * Moves the object upward each frame at speed and wraps it between two heights; a press pauses or
 * resumes it.
 */
using UnityEngine;

public class ScrollUp : MonoBehaviour
{
	public float speed ;
	public float finalY ;
	public float size;

	Vector3 position;
	float startingY ;

	bool isClicked;
	
	UIPanel parentPanel;

	void Awake()
	{
		isClicked = false;
		startingY = transform.position.y ;
		parentPanel = transform.parent.GetComponent<UIPanel>();
	}

	void Update()
	{
		if(isClicked)
			return;
		
		position = transform.position ;
		position.y += Time.deltaTime * speed;
		
		// Once y minus size passes finalY, the object jumps back to startingY; with a negative
		// speed, dropping below startingY jumps it to finalY plus size.
		if(position.y - size > (finalY))
			position.y = startingY;
		
		if(position.y < startingY)
			position.y =finalY + size ;
		
		transform.position = position ;
	}
	
	void OnPress(bool isPressed)
	{
		// Only the press-down event toggles, so one press and release flips the pause once.
		if(isPressed)
			isClicked = !isClicked;
	}
}
