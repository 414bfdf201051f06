/*
 * Turns hover or press on a UI element into an input value. The value ramps at 2.5 units per
 * second toward maxValue while held and back to zero when released, clamped at both ends. The ramp
 * works for a negative maxValue too. The pressed state and the ramp can drive another input,
 * mainInput, which defaults to this component. With simulate off, this component's own value also
 * jumps straight to maxValue or zero on hover.
 */
using UnityEngine;

public class XButtonInput : XInput
{
    public XInput mainInput;

    public System.Action hoverAction;

    public bool simulate = true;

    float deltaPerSecond = 2.5f;

    void Awake()
    {
        if (mainInput == null)
            mainInput = this;
    }

    public void OnHover(bool isOver)
    {
        if (mainInput == null)
            mainInput = this;

        mainInput.pressed = isOver;

        if (hoverAction != null)
            hoverAction();

        if (isOver)
        {
            if (!simulate)
            {
                inputValue = maxValue;
            }
        }
        else
        {
            if (!simulate)
            {
                inputValue = 0;
            }
        }
    }

    public void OnPress(bool isPressed)
    {
        OnHover(isPressed);
    }

    public void OnClick()
    {
    }

    void Update()
    {
        if (mainInput.pressed)
        {
            // With maxValue 1 at 50 fps this adds 0.05 per frame, so it reaches 1 after 20 frames.
            mainInput.inputValue += Mathf.Sign(mainInput.maxValue) * deltaPerSecond * Time.deltaTime;
            if ((mainInput.maxValue > 0 && mainInput.inputValue > mainInput.maxValue) || (mainInput.maxValue < 0 && mainInput.inputValue < mainInput.maxValue))
            {
                mainInput.inputValue = mainInput.maxValue;
            }    
        }
        else
        {
            mainInput.inputValue -= Mathf.Sign(mainInput.maxValue) * deltaPerSecond * Time.deltaTime;
            if ((mainInput.maxValue > 0 && mainInput.inputValue < 0) || (mainInput.maxValue < 0 && mainInput.inputValue > 0))
            {
                mainInput.inputValue = 0;
            }            
        }
    }
}
