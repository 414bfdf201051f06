/*
 * Chase camera for a car. Once SetXCarController supplies a car, Update widens the field of view
 * with speed and swings a direction guide toward the car's heading. LateUpdate then places the
 * camera behind and above the car with damped yaw, height and distance, rolls it with the squared
 * steering value, and shakes both it and a separate UI camera more at higher speed. Nitro state
 * switches a motion blur that LateUpdate fades in and out. RotateDestroyCar detaches the camera
 * from the car and flies it along a short path while facing the car, after which LateUpdate only
 * keeps looking at that transform.
 */
using UnityEngine;

public class XCarCamera : MonoBehaviour
{
    public Camera uiCamera3D;
    public bool isShakeUI = true;
    public bool isShakeScene = true;
    public float shakeAmount;

    private XCarController carController = null;
    private Rigidbody carRigid = null;
    private Transform carTransform = null;

    private Camera mCamera;
    private MotionBlur motionBlur = null;

    public float distanceInit = 6f;
    public float distance = 6.0f;
    public float distanceIdeal = 6.0f;
    public float distanceDamping = 30;
    public float height = 1.6f;
    public float heightOffset = 1.5f; //Car Offset Y
    public float heightDamping = 30;
    public float rotationDamping = 5;
    public bool reverseCamera;
    float tiltAngle; //do nghieng
    public float minimumFOV = 50;
    public float maximumFOV = 55;
    public float maximumTilt = 15;
    public bool isRotateWithSteer = true;

    public float maxBlurAmount = 0.6f;

    public bool isGameOverLookCarHead = false;

    /// <summary>
    /// Holds one cull distance per Unity layer. Awake fills every entry with the far clip plane
    /// before overriding the small and medium object layers.
    /// </summary>
    public float[] layerCullingDistances = new float[32];

    /// <summary>
    /// The UI camera's rest local position, recaptured whenever the UI camera is set, so UI shake
    /// offsets stay around it instead of drifting.
    /// </summary>
    Vector3 originalUICamera3DPos;

    public Transform directionGuide;
    /// <summary>
    /// The guide's local position captured in Awake and reapplied each frame while it is shown.
    /// </summary>
    private Vector3 directionGuidePos;
    bool directionGuideVisible = false;

    /// <summary>
    /// The transform the camera keeps facing after RotateDestroyCar has dropped the car.
    /// </summary>
    Transform focusPosition;
    void Awake()
    {
        distanceIdeal = distance = distanceInit;
        mCamera = GetComponent<Camera>();
        motionBlur = GetComponent<MotionBlur>();
        // The blur starts off and is only turned on by OnNosStateChanged when nitro begins.
        motionBlur.enabled = false;
        curMaxFOV = maximumFOV;

        for (int i = 0; i < 32; i++)
            layerCullingDistances[i] = mCamera.farClipPlane;

        // Small objects are culled beyond 120 units and medium ones beyond half the far plane; all
        // other layers use the full far plane.
        layerCullingDistances[Var.LAYER_ObjectSmall] = 120;
        layerCullingDistances[Var.LAYER_ObjectMedium] = mCamera.farClipPlane * 0.5f;

        mCamera.layerCullDistances = layerCullingDistances;

        if (directionGuide != null)
        {
            directionGuidePos = directionGuide.localPosition;
        }
    }

    void Start()
    {
        distanceIdeal = distance = distanceInit;
        curMaxFOV = maximumFOV;

        // Without an assigned UI camera, looks it up by its full hierarchy path.
        if (uiCamera3D == null)
        {
            GameObject cameraGo = GameObject.Find("UIGameRoot/UIGameRoot3D/CameraUI3D");
            if (cameraGo != null)
            {
                uiCamera3D = cameraGo.GetComponent<Camera>();
            }
        }

        if (uiCamera3D != null)
        {
            originalUICamera3DPos = uiCamera3D.transform.localPosition;
        }

        Debug.Log("=======ui camera3d: [" + uiCamera3D + "]");
    }

    /// <summary>
    /// Replaces the UI camera and recaptures its rest position, so UI shake centers on the new
    /// camera.
    /// </summary>
    public void SetUICamera3D(Camera uiCamera3D)
    {
        this.uiCamera3D = uiCamera3D;

        if (uiCamera3D != null)
        {
            originalUICamera3DPos = uiCamera3D.transform.localPosition;
        }
    }

    public void ShowDirectionGuide(bool visible)
    {
        directionGuideVisible = visible;

        GameHelper.SetActive(directionGuide, visible);
    }

    /// <summary>
    /// Update and LateUpdate ignore the car until this caches the car's rigidbody and transform.
    /// </summary>
    public void SetXCarController(XCarController controller)
    {
        this.carController = controller;

        if (carController == null)
        {
            return;
        }

        this.carRigid = carController.GetComponent<Rigidbody>();
        this.carTransform = carController.transform;
    }

    public void SetHeightOffset(float carOffsetY)
    {
        this.heightOffset = carOffsetY;
    }

    /// <summary>
    /// Starts half a unit farther out than the ideal distance, so AdjustCameraNew eases the camera
    /// back in to distanceInit.
    /// </summary>
    public void ResetInitDistance()
    {
        this.distance = distanceInit + 0.5f;
        this.distanceIdeal = distanceInit;
    }

    /// <summary>
    /// Clearing the car fields makes Update and LateUpdate stop following. The camera then tweens
    /// over 0.4 s through two points 3 units above the wreck: first 3 back along world X, then 2
    /// back along world Z, always facing the wreck.
    /// </summary>
    public void RotateDestroyCar(Transform carTransform)
    {
        carController = null;
        this.carTransform = null;
        focusPosition = carTransform;
        Vector3[] path = new Vector3[2];
        path[0] = carTransform.position + Vector3.up * 3 - Vector3.right * 3;
        path[1] = carTransform.position + Vector3.up * 3 - Vector3.forward * 2;
        iTween.MoveTo(gameObject, iTween.Hash("path", path, "movetopath", false, "speed", 50f, "time", 0.4f, "looktarget", carTransform, "easeType", iTween.EaseType.linear));
    }

    /// <summary>
    /// Reset to maximumFOV every frame, so it only mirrors that field.
    /// </summary>
    float curMaxFOV = 0;
    float curFovVelocity = 0;
    void Update()
    {
        if (carTransform == null || carRigid == null)
        {
            return;
        }

        tiltAngle = Mathf.Lerp(tiltAngle, Mathf.Clamp(carTransform.InverseTransformDirection(carRigid.velocity).x * 2, -35, 35), Time.deltaTime * 2);

        curMaxFOV = maximumFOV;

        //go faster -> get farther.
        float FOV = Mathf.Lerp(minimumFOV, curMaxFOV, (carRigid.velocity.magnitude * 3) / 150);
        // The target FOV blends from minimum to maximum as speed goes from 0 to 50 units/s, e.g.
        // 25 gives 52.5 with the defaults 50 and 55. SmoothDamp then eases the current FOV toward
        // it over about 0.3 s.
        FOV = Mathf.SmoothDamp(mCamera.fieldOfView, FOV, ref curFovVelocity, 0.3f);
        mCamera.fieldOfView = FOV;

        // Keeps the guide at its local position and turns only its yaw toward
        // carController.GetDirection, dropping pitch and roll.
        if (directionGuideVisible && directionGuide != null)
        {
            Vector3 tmpDirectionGuideAngle = directionGuide.eulerAngles;
            directionGuide.localPosition = directionGuidePos;
            directionGuide.eulerAngles = new Vector3(0, Mathf.LerpAngle(tmpDirectionGuideAngle.y, carController.GetDirection(), Time.deltaTime), 0);
        }
    }

    void LateUpdate()
    {
        if (motionBlur != null)
        {
            // The blur grows by 0.02 per frame up to maxBlurAmount while nitro is on, so the
            // default 0.6 takes 30 frames. After nitro it shrinks by the same step, and the effect
            // is disabled once it reaches zero.
            if (motionBlurEnabled)
            {
                motionBlur.blurAmount += 0.02f;
                if (motionBlur.blurAmount > maxBlurAmount)
                    motionBlur.blurAmount = maxBlurAmount;
            }
            else if (motionBlur.enabled)
            {
                motionBlur.blurAmount -= 0.02f;
                if (motionBlur.blurAmount < 0)
                {
                    motionBlur.blurAmount = 0;
                    motionBlur.enabled = false;
                }
            }
        }

        // Without a car, the camera only keeps facing the transform set by RotateDestroyCar, if
        // there is one.
        if (carTransform == null || carRigid == null)
        {
            if (focusPosition != null)
                transform.LookAt(focusPosition);

            return;
        }

        // Game-over view: sits 1 unit up, 3.2 ahead and 1.5 to the left of the rotate center in
        // the car's own axes, looking back at it.
        if (isGameOverLookCarHead)
        {
            Vector3 rotateCenterPos = carController.centerRotateCenter.position;
            transform.position = rotateCenterPos + Vector3.up * 1f + carController.transform.forward * 3.2f - carController.transform.right * 1.5f;

            transform.LookAt(carController.centerRotateCenter);
        }
        else
        {
            AdjustCameraNew();
        }
    }

    Vector3 tempVector3;


    /// <summary>
    /// Yaw and height are lerped toward the car's yaw and its rotate-center height plus height and
    /// heightOffset, and distance toward distanceIdeal. The camera is then placed that distance
    /// behind the center along the damped yaw.
    /// </summary>
    void AdjustCameraNew()
    {
        tempVector3 = carController.centerRotateCenter.position;
        wantedRotationAngle = carTransform.eulerAngles.y;
        wantedHeight = tempVector3.y + height + heightOffset;

        currentRotationAngle = transform.eulerAngles.y;
        currentHeight = transform.position.y;

        // Each lerp factor is damping times frame time, e.g. 5 × 0.016 ≈ 0.08 of the remaining yaw
        // per frame. Mathf.Lerp clamps at 1, so at 30 fps or slower height and distance snap
        // straight to their targets.
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        distance = Mathf.Lerp(distance, distanceIdeal, distanceDamping * Time.deltaTime);

        Vector3 carCenterPos = carController.centerRotateCenter.position;
        Vector3 rotatedDistanceFromCarPiv = tempVector3 - currentRotation * Vector3.forward * distance;

        // Set the position of the camera on the x-z plane to:
        transform.position = new Vector3(rotatedDistanceFromCarPiv.x, currentHeight, rotatedDistanceFromCarPiv.z);
        // The roll is read before LookAt, because LookAt resets roll to zero; SmoothDampAngle then
        // continues from the previous frame's roll.
        float currRotationAngleZ = transform.eulerAngles.z;

        // Always look at the car.
        transform.LookAt(new Vector3(carCenterPos.x, carCenterPos.y + heightOffset, carCenterPos.z));

        if (!isRotateWithSteer)
            return;

        // The speed factor is squared speed over 900, clamped to 1, so roll and shake peak at 30
        // units/s; at 15 units/s it is 0.25.
        float factor = GetFactor(carRigid.velocity.sqrMagnitude);

        float steerAmount = carController.SteerValue;
        float sign = steerAmount < 0 ? -1 : 1;
        // Squaring with the sign kept apart makes small steering barely roll the camera: steer
        // -0.5 gives a roll target of -10 × -1 × 0.25 × factor = 2.5 × factor degrees.
        steerAmount *= steerAmount;

        wantedRotationAngleZ = -10f * sign * steerAmount * factor;
        currentRotationAngleZ = Mathf.SmoothDampAngle(currRotationAngleZ, wantedRotationAngleZ, ref rotationZVelocity, 0.3f);

        // Skips roll, shake and the UI updates for this frame rather than writing NaN into the
        // transforms.
        if (float.IsNaN(currentRotationAngleZ))
            return;

        // Convert the angle into a rotation, by which we then
        // reposition the camera.
        Vector3 currentEulerAngles = transform.eulerAngles;
        currentEulerAngles.z = currentRotationAngleZ;
        transform.eulerAngles = currentEulerAngles;

        // Scene shake is at most shakeAmount × factor / 200 per frame, and it is skipped while
        // carController.floating is set.
        if (isShakeScene && !carController.floating)
        {
            transform.position = transform.position + Random.insideUnitSphere * shakeAmount * factor / 200;
        }

        // The UI camera rolls one fiftieth as far as the scene camera, with the same sign.
        wantedUIRotationAngleZ = -sign * steerAmount * factor / 5;
        currentUIRotationAngleZ = Mathf.SmoothDampAngle(uiCamera3D.transform.eulerAngles.z, wantedUIRotationAngleZ, ref uiZVelocity, 0.3f);

        currentEulerAngles = uiCamera3D.transform.eulerAngles;
        uiCamera3D.transform.eulerAngles = new Vector3(currentEulerAngles.x, currentEulerAngles.y, currentUIRotationAngleZ);

        if (isShakeUI)
        {
            // Reuses currentEulerAngles as a position offset. The UI shake radius is 200 times the
            // scene shake, and the position lerps 70% of the way each frame toward a random point
            // around the rest position.
            currentEulerAngles = (Random.insideUnitSphere * shakeAmount) * factor;
            uiCamera3D.transform.localPosition = Vector3.Lerp(uiCamera3D.transform.localPosition, originalUICamera3DPos + currentEulerAngles, 0.7f);
        }
    }

    float wantedHeight;
    float currentHeight;

    // Degrees to rotate along y axis.
    float wantedRotationAngle;
    float wantedRotationAngleZ;
    float currentRotationAngle;
    float currentRotationAngleZ;
    Vector3 wantedPosition;
    Vector3 currentVelocity;
    float wantedUIRotationAngleZ;
    float currentUIRotationAngleZ;
    float rotationZVelocity;
    float uiZVelocity;

    private float GetFactor(float velo)
    {
        return Mathf.Clamp01(velo / 900);
    }

    bool motionBlurEnabled = false;
    /// <summary>
    /// Nitro start enables the blur at zero so LateUpdate ramps it up. None only clears the flag,
    /// letting LateUpdate fade the blur out and then disable it. Other states change nothing, and
    /// the whole call does nothing when GlobalDefine.IsGalaxyY returns true.
    /// </summary>
    public void OnNosStateChanged(XCarController.NosState st)
    {
        if (GlobalDefine.IsGalaxyY())
        {
            return;
        }

        switch (st)
        {
            case XCarController.NosState.None:
                motionBlurEnabled = false;
                break;
            case XCarController.NosState.Nitroing:
                motionBlurEnabled = true;
                motionBlur.enabled = true;
                motionBlur.blurAmount = 0;
                break;
        };
    }
}
