/*
 * Each frame keeps the effect 0.4 up, 0.3 back and 0.2 left of the followed transform.
 */
using UnityEngine;

public class FXDestroyMove : MonoBehaviour 
{
	Transform carFollowing;
	
	public void Init(Transform carFollow)
	{
		carFollowing = carFollow;		
	}

	void Update () 
	{
		if(carFollowing)
		{
			transform.position = carFollowing.position + Vector3.up*0.4f + Vector3.back*0.3f + Vector3.left*0.2f;
		}
	}
}
