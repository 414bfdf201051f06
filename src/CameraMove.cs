/*
 * Moves the menu camera according to the UI state: random CameraPath fly-throughs behind the main
 * menu, a lerp into a TBOrbit view for car viewing, and a slow pan between two poses in the car
 * shop. ChangeState resets gameTime and starts a fade. The MoveTween and fade finish callbacks
 * then chain the path end, a fade to full alpha, a pose switch or next path, and a fade back.
 * LateUpdate drives the lerps from gameTime and auto-rotates the orbit once gameTime completes.
 * Update fits the viewport to a background sprite while the main menu is shown.
 */
using System;
using UnityEngine;

public class CameraMove : MonoBehaviour {
	const float IDEAL_YAW_SPEED=-0.04f;
	public Camera nguiCamera;
	public TBOrbit cameraTBOrbit;
	public TapRecognizer cameraTapRecognizer;
	
	Interpolator gameTime;
	
	public CameraPath[] cameraPaths;
	public MoveTween cameraMoveTween;
	public BlackFadeInOutShader cameraFadeShader;
	
	public UISprite backGroundSprite;
	public UIWidget backGroundX;

	Rect resizedRect;
	
	/// <summary>
	/// Becomes 1 only after CameraFadeEnd places the camera at the first shop pose; until then
	/// LateUpdate skips the shop pan.
	/// </summary>
	int cameraMoveState=0;
	
	Vector3 cameraInitPos=new Vector3(-1.755625f,1.193635f,3.697009f);
	Vector3 cameraInitRotation=new Vector3(13.42228f,149.8424f,0.4208935f);
	
	Vector3 cameraViewPos=new Vector3(-4.682587f,1.302258f,4.202143f);
	Vector3 cameraViewRotation=new Vector3(12.53541f,135.8452f,0f);
	
	Vector3 cameraShopPos=new Vector3(-2.633219f,2.225581f,7.005966f);
	Vector3 cameraShopRotation=new Vector3(12.41477f,151.8277f,0f);
	
	Vector3 cameraShopPos2=new Vector3(2.039629f,2.225581f,7.005966f);
	Vector3 cameraShopRotation2=new Vector3(12.41477f,193.9311f,0f);
	
	float idealYawSpeed=IDEAL_YAW_SPEED;
	
	int lastCameraPath=-1;
	float timeCameraFadeInOut=0.2f;
	/// <summary>
	/// Duration of each path tween; the shop pan lasts five times this, 35 s.
	/// </summary>
	float timeCameraMoveTween=7f;
	
	/// <summary>
	/// Global FingerGestures filter: with no NGUI camera every touch passes. Otherwise a touch is
	/// dropped when its ray from the NGUI camera hits an NGUI-layer collider within 400 units, or
	/// when an NGUI object is selected.
	/// </summary>
	bool ShouldProcessTouch(int fingerIndex, Vector2 position) {
    	if (nguiCamera==null){
        	return true;
    	}
    
		Ray ray = nguiCamera.ScreenPointToRay (position);
    	bool anyHit = Physics.Raycast (ray, 20*20f, 1 << LayerMask.NameToLayer ("NGUI"));
    	return !anyHit && UICamera.selectedObject == null;
	}
	
	void Awake(){
		FingerGestures.GlobalTouchFilter=ShouldProcessTouch;
		cameraMoveTween=GetComponent<MoveTween>();
		cameraMoveTween.SetOnFinished(new EventDelegate(CameraMoveEnd));
		if(cameraFadeShader){
			cameraFadeShader.SetOnFinished(new EventDelegate(CameraFadeEnd));
		}
		
		transform.position=cameraInitPos;
		transform.localEulerAngles=cameraInitRotation;
		
		gameTime=Interpolator.CREATE(Interpolator.EaseType.Linear, 0.0f, 1.0f, 0.0001f);
		GameHelper.SetActive(cameraFadeShader.gameObject,true);
	}
	
	// Use this for initialization
	void Start () {
		GameHelper.SetActive(cameraFadeShader.gameObject,true);
	}
	
	/// <summary>
	/// Requires at least one entry in cameraPaths. The first call always plays path 0. Later, a
	/// random pick equal to the last path moves one index on, so with 3 paths and last 2, a roll of
	/// 2 becomes 0.
	/// </summary>
	public void MoveCameraRandom()
	{
		int total=cameraPaths.Length;
		int i=UnityEngine.Random.Range(0,total);
		if(lastCameraPath==-1){
			i=0;
		}
		
		if(i==lastCameraPath){
			i=(i+1)%total;
		}
		lastCameraPath=i;
		cameraMoveTween.Reset(cameraPaths[i].path,timeCameraMoveTween,0.4f);
	}
	
	void CameraMoveEnd(){
		if(cameraFadeShader){
			GameHelper.SetActive(cameraFadeShader.gameObject,true);
			cameraFadeShader.Init(0f, 1f, timeCameraFadeInOut);
		}
	}
	
	/// <summary>
	/// Runs at the end of every fade. A finished 1→0 fade hides the shader. A finished 0→1 fade
	/// starts the 1→0 fade and, behind it, either starts a new random path (main menu) or jumps to
	/// the first shop pose and starts the 35 s shop pan.
	/// </summary>
	void CameraFadeEnd(){
		if(cameraFadeShader.alpha<=0.001f){
			GameHelper.SetActive(cameraFadeShader.gameObject,false);
		}else{
			cameraFadeShader.Init(1f, 0f, timeCameraFadeInOut);
			UIState state=Singleton<UIStateManager>.Instance.currentState;
			if(state is UIMainMenuState){
				this.camera.fieldOfView=50;
				MoveCameraRandom();
			}else if(state is UICarShopState){
				this.camera.fieldOfView=35;
				transform.position=cameraShopPos;
				transform.localEulerAngles=cameraShopRotation;
				
				cameraMoveState=1;
				gameTime.Init(0f,1f,timeCameraMoveTween*5);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// only in mainState
		if(backGroundSprite==null){
			return;
		}
		UIStateManager manager=Singleton<UIStateManager>.Instance;
		if(manager==null){
			return;
		}
		if(manager.currentState==null || !(manager.currentState is UIMainMenuState)){
			return;
		}
		const float referenceHeight=480f; // UIRoot->Height
		
		float spriteWidth=backGroundSprite.width;
		float spriteHeight=backGroundSprite.height;
		
		Vector3 backLocalPos=backGroundSprite.transform.localPosition;
		Vector3 backXLocalPos=backGroundX.transform.localPosition;
		
		// Worked example on 1280x720: ratio 1.5 and UI width 853.3, so a 400x240 sprite centred at
		// 0,0 gives rect x 0.266, y 0.25, width 0.469, height 0.5.
		float ratioScreen=Screen.height/referenceHeight;
		
		float currentWidth=Screen.width/ratioScreen;

		// Sprite position plus the backGroundX offset is treated as the sprite centre in 480-high
		// UI units. Subtracting half the size gives the lower-left corner, and adding 0.5 shifts
		// from centre-origin to 0–1 viewport coordinates.
		float reX=(backXLocalPos.x+backLocalPos.x-spriteWidth/2)/currentWidth+0.5f;
		float reY=(backLocalPos.y+backXLocalPos.y-spriteHeight/2)/referenceHeight+0.5f;

		resizedRect=new Rect(reX,reY,
			spriteWidth/currentWidth,spriteHeight/referenceHeight);
		this.camera.rect=resizedRect;
	}
	
	void LateUpdate () {
		UIState state=Singleton<UIStateManager>.Instance.currentState;
		
		if(gameTime.IsCompleted())
		{
			if(cameraTBOrbit.enabled && Input.touchCount==0){
				//rotate camera
				cameraTBOrbit.IdealYaw+=idealYawSpeed;
			}
			
			// In the shop, the finished pan is started again through SetToBeginningReverse.
			if(state is UICarShopState){
				gameTime.SetToBeginningReverse();
			}
			
		}else{
			gameTime.Update(Time.deltaTime);
		
			if(state is UIViewCarState){
				//camera lerp to
				
				transform.position=Vector3.Lerp(transform.position, cameraViewPos,gameTime.Get());
				transform.localEulerAngles=Vector3.Lerp(transform.localEulerAngles, cameraViewRotation,gameTime.Get());
				
				// The orbit takes over from the pose reached, using the current distance to its
				// target as initialDistance.
				if(gameTime.IsCompleted()){
					cameraTBOrbit.enabled=true;
					cameraTBOrbit.initialDistance=Vector3.Distance(transform.position,cameraTBOrbit.target.transform.position);
					cameraTBOrbit.Init();
				}
			}else if(state is UICarShopState){
				
				if(cameraMoveState!=0){
					transform.position=Vector3.Lerp(cameraShopPos, cameraShopPos2,gameTime.Get());
					transform.localEulerAngles=Vector3.Lerp(cameraShopRotation, cameraShopRotation2,gameTime.Get());
				}
			}
			
			
			
		}
	}
	
	/// <summary>
	/// Resets gameTime to a 0.5 s run and stops the shop pan before setting orbit limits, viewport,
	/// tween and fade for the new state. A fade to full alpha later lets CameraFadeEnd start the
	/// path or the shop pose.
	/// </summary>
	public void ChangeState(UIState preState,UIState state){
		Debug.Log ("camera move change state:"+state);
		
		gameTime.Init(0f,1f,0.5f);
		cameraMoveState=0;
		
		if(state is UIMainMenuState){
			cameraTBOrbit.maxDistance=6f;
			cameraTBOrbit.minDistance=3.5f;
			
			gameObject.SetActiveRecursively(true);
			this.camera.rect=resizedRect;
			GameHelper.SetActive(cameraFadeShader.gameObject,true);
			cameraFadeShader.Init(0f, 1f, timeCameraFadeInOut);
			cameraMoveTween.enabled=true;
			cameraTBOrbit.enabled=false;
		}else if(state is UIViewCarState){
			
			cameraTBOrbit.maxDistance=10f;
			cameraTBOrbit.minDistance=6f;
			
			gameObject.SetActiveRecursively(true);
			GameHelper.SetActive(cameraFadeShader.gameObject,false);
			this.camera.rect=new Rect(0,0,1,1);
			cameraMoveTween.enabled=false;
			
			//check pre state is main then move the camera
			if(preState!=null && preState is UIMainMenuState){
				gameTime.SetToEnd();
				
				GameHelper.SetActive(cameraFadeShader.gameObject,true);
				cameraFadeShader.Init(1f, 0f, timeCameraFadeInOut);
			}
		}
		else if(state is UICarShopState){
			cameraTBOrbit.maxDistance=6f;
			cameraTBOrbit.minDistance=3.5f;
			
			gameObject.SetActiveRecursively(true);
			GameHelper.SetActive(cameraFadeShader.gameObject,true);
			cameraFadeShader.Init(0f, 1f, timeCameraFadeInOut);
			
			this.camera.rect=new Rect(0,0,1,1);
			cameraMoveTween.enabled=false;
			cameraTBOrbit.enabled=false;
			
		}
		else{
			GameHelper.SetActive(gameObject,false);
		}
	}
	
	/// <summary>
	/// Only the sign of the horizontal drag matters: a negative delta sets the yaw speed to +0.04,
	/// a positive one sets IDEAL_YAW_SPEED, and zero keeps the current direction.
	/// </summary>
	void OnDrag(DragGesture gesture){
		float delta=gesture.DeltaMove.x*cameraTBOrbit.yawSensitivity*0.02f;
		if(delta<0)
		{
			idealYawSpeed=0.04f;
		}else if(delta>0)
		{
			idealYawSpeed=IDEAL_YAW_SPEED;
		}
	}

}
