// Stand-in for NGUI's UICamera (Tasharen NGUI 3.x): the selected object, and the host's entry
// point for a touch on a UI object (Tap).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject selectedObject { get; set; }

	// A tap as NGUI delivers it: the object is selected while it gets OnPress(true), OnPress(false)
	// and OnClick.
	public static void Tap(GameObject target)
	{
		selectedObject = target;
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		selectedObject = null;
	}
}
