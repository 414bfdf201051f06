using UnityEngine;

/// <summary>
/// Reset every frame so the dome keeps world alignment even when parented to a turning object.
/// </summary>
public class SkyDome : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.rotation = Quaternion.identity;
    }
}
