/*
 * Makes the object's collider a trigger and, if a mesh renderer exists, draws it as translucent
 * green with shadows and light probes off, also while in edit mode.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[ExecuteInEditMode]
public class XRoadBrakeRegion : MonoBehaviour
{
    private Collider co;

    public float maxSpeedKPH = 80f;

    void Awake()
    {
        co = GetComponent<Collider>();
        if (co != null)
        {
            co.isTrigger = true;
        }

        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr != null)
        {
            mr.receiveShadows = false;
            mr.castShadows = false;
            mr.useLightProbes = false;
            // The shared material is changed, so every renderer using that material gets this
            // shader and color.
            mr.sharedMaterial.shader = Shader.Find("Transparent/Diffuse");
            mr.sharedMaterial.color = new Color(0f, 1f, 0f, 0.5f);
        }
    }
}
