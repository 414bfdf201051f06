/*
 * Hands a car's steering and braking to script-driven inputs. The controller's right steer and
 * left brake slots get the assigned inputs and its left steer slot is cleared. Auto gas is turned
 * off, both inputs are zeroed, and a missing road system falls back to the controller's.
 */
using UnityEngine;

[RequireComponent(typeof(XCarController))]
public class XAICar : MonoBehaviour
{
    public XRoadSystem roadSystem;
    public XAIInput steerInput;
    public XInput brakeInput;

    XCarController carController;
    float lastCosA;

    void Awake()
    {
        carController = GetComponent<XCarController>();

        carController.inputSteerL = null;
        carController.inputSteerR = steerInput;
        carController.inputBrakeL = brakeInput;
    }

    void Start()
    {
        carController.autoGas = false;
        steerInput.ClearValue();
        brakeInput.ClearValue();

        if (roadSystem == null)
            roadSystem = carController.roadSystem;
    }

    public void init()
    {
        // Does the work of Awake and Start in one call, and fetches the controller itself if Awake
        // has not run yet.
        if(carController == null)
            carController = GetComponent<XCarController>();

        carController.inputSteerL = null;
        carController.inputSteerR = steerInput;
        carController.inputBrakeL = brakeInput;

        carController.autoGas = false;
        steerInput.ClearValue();
        brakeInput.ClearValue();

        if (roadSystem == null)
        {
            roadSystem = carController.roadSystem;
        }    
    }
}
