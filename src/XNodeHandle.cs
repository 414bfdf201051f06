/*
 * Road node that adds a float offset.
 */
using UnityEngine;

public class XNodeHandle : XRoadNode {

	public float offset;
	
}
