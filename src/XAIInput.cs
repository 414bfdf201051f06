/*
 * Each frame while pressed, moves the value a tenth of the way toward the target, otherwise a
 * tenth toward zero; from 0 toward 1 it goes 0.1, then 0.19.
 */
using UnityEngine;

public class XAIInput : XInput
{
    int gapDivisor = 10;

    public float target;

    public void SetTarget(float target, bool pressed)
    {
        this.target = target;
        this.pressed = pressed;
    }

    void Update()
    {
        if (pressed)
        {
            inputValue -= (inputValue - target) / gapDivisor;
        }
        else if (Mathf.Abs(inputValue) > 0.000001f)
        {
            inputValue -= inputValue / gapDivisor;
        }
    }
}
