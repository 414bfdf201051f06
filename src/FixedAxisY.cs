using UnityEngine;

/// <summary>
/// Holds the world rotation this object had when Start ran, so a rotating parent cannot turn it;
/// position still follows the parent.
/// </summary>
public class FixedAxisY : MonoBehaviour
{
    private Quaternion startRotation;

    // Use this for initialization
    void Start()
    {
        startRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = startRotation;
    }
}
