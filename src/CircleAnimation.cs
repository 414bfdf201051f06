/*
 * Spins the object about local Z by speed degrees each frame unless stopped.
 */
using UnityEngine;

public class CircleAnimation : MonoBehaviour 
{
	float angle = 0;
	public float speed = 2;
	public bool isStopped = true;

	void Update()
	{
		if(isStopped)
			return;
		angle -= speed;		
		transform.localEulerAngles = new Vector3(0, 0, angle);
	}
}
