/*
 * One recorded input and its delay from the start of recording: a key press, a stick velocity
 * (stickInput true), or a closing stroke with isFinalStroke set.
 */
using UnityEngine;

public class KeyStroke
{
	public KeyCode key;
	public float timeDelay;
	public Vector3 velocity;
	public bool stickInput;
	public bool isFinalStroke;
	
	public KeyStroke(KeyCode newKey, float delay)
	{
		key = newKey;		
		timeDelay = delay;
		stickInput = false;
	}
	
	public KeyStroke(Vector3 newVel, float delay)
	{
		velocity = newVel;
		timeDelay = delay;
		stickInput = true;
	}
	
	public KeyStroke(float delay) {
		timeDelay = delay;
		isFinalStroke = true;
	}
	
	public bool isStickInput()
	{
		return stickInput;
	}
}
