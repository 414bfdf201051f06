/*
 * Holds one control's input value and pressed state for other scripts to read.
 */
using UnityEngine;

public class XInput : MonoBehaviour {

    public float inputValue;
    public bool pressed;
    public float maxValue = 1;

    public void Clear()
    {
        inputValue = 0;
        if (pressed)
        {
            // OnPress(false) goes to this object's components only when the control was pressed,
            // before the flag is reset.
            gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }
        pressed = false;
    }

    public void ClearValue()
    {
        inputValue = 0;
        if (pressed)
        {
            gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }
        pressed = false;
    }

    /// <summary>
    /// Resets the value but leaves pressed alone and sends nothing.
    /// </summary>
    public void ClearValueOnly()
    {
        inputValue = 0;
    }
}
