/*
 * Holds shared effect prefabs and handling curves behind a static instance that every Awake sets,
 * in edit mode too. When carDemo is set, its three curves replace these so both use the same
 * values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class XGamePrefabs : MonoBehaviour {

    public static XGamePrefabs instance;

    public Object projector;
    public Object fxImpact;
    public Object fxDriftSmoke;
    public Object fxExhaustFire;
    public Object fxNosFire;
    public Object fxNosFire2;
    public XCarController carDemo;
    public AnimationCurve steerLimitCurve;
    public AnimationCurve driftAngularCurve;
	public AnimationCurve driftAngularSpeedCurve;
	public GameObject trailRenderer;
    
	void Awake(){
		
		instance = this;
		if (carDemo != null) {
			steerLimitCurve = carDemo.steerLimitCurve;
			driftAngularCurve = carDemo.driftAngularCurve;
			driftAngularSpeedCurve = carDemo.driftAngularSpeedCurve;
			Debug.Log("shit");
		}
	}	
}
