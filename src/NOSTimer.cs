/*
 * Holds one inspector-set float, timeDelay, with no behaviour of its own.
 */
using UnityEngine;

public class NOSTimer : MonoBehaviour 
{
	public float timeDelay;

}
