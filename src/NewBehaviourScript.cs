/*
 * Every 0.1 seconds, renders a camera mirrored across a plane's height into a cubemap and gives it
 * to this object's shared material as _Cubemap.
 */
using UnityEngine;
using DG.Tweening;

public class NewBehaviourScript : MonoBehaviour
{
    public Cubemap cubemap;
    public Camera cam;
    public Camera maincamera;
    public GameObject reflectplane;

    Material curMat;
    // Use this for initialization
    void Start()
    {
        InvokeRepeating("UpdateChange",1,0.1f);
        curMat = renderer.sharedMaterial;
    }
    void UpdateChange() {
        cam.transform.rotation = Quaternion.identity;
        // Mirrors the main camera's height about the plane, e.g. plane y=1 and main camera y=4
        // gives y=-2; x and z are unchanged.
        cam.transform.position = new Vector3(cam.transform.position.x, reflectplane.transform.position.y*2-maincamera.transform.position.y, cam.transform.position.z);
        cam.camera.RenderToCubemap(cubemap);

        curMat.SetTexture("_Cubemap", cubemap);
    }
}
