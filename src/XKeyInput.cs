/*
 * Lets a keyboard key drive the XButtonInput and XButton on this object. Key down presses them and
 * sends OnClick, and key up releases them.
 */
using UnityEngine;

public class XKeyInput : MonoBehaviour {

	public XButtonInput input;
	public XButton xbutton;
	public KeyCode keycode;

	/// <summary>
	/// Fills in references left empty with components from the same object.
	/// </summary>
	void Start(){
		
		if (input == null) {
			input = GetComponent<XButtonInput> ();
		}
		
		if (xbutton == null) {
			xbutton = GetComponent<XButton> ();
		}
	}

	void Update () {
        
        if (Input.GetKeyDown(keycode)) {
			if (input) {
                input.OnPress(true);
            }
			if(xbutton){
				xbutton.OnPress(true);
			}
            gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}else if(Input.GetKeyUp(keycode)){
			if (input) {
                input.OnPress(false);
            }
			if(xbutton){
				xbutton.OnPress(false);
			}
		}
	}
}
