/*
 * Static helpers shared across the game: scene-name constants, mutable menu state, object creation
 * with transform resets, NGUI widget, sprite, depth and button tweaks, iTween path moves, UI
 * animations that keep real-time speed, and audio sources. Most methods return silently on a null
 * argument instead of throwing. The static fields SCENE_NEXT, STATE_MENU and isShowingDailyBonus
 * are shared mutable state that any caller can read or overwrite.
 */
using UnityEngine;
using System.Collections;

//Description: custom function
public class GameHelper
{
	public static string SCENE_LOADING = "Scene0Loading";
	public static string SCENE_GARAGE = "Scene0MainMenu";

	public static string SCENE_GAME_NEWYORK_DAY = "Scene0NewYorkDay";
	public static string SCENE_GAME_NEWYORK_NIGHT = "Scene0NewYorkNight";
	
	public static string SCENE_GAME_PAIRS_DAY = "Scene1PairsDay";
	public static string SCENE_GAME_PAIRS_NIGHT = "Scene1PairsNight";
	
	public static string SCENE_GAME_RIO_DAY = "Scene2RioDay";
	public static string SCENE_GAME_RIO_NIGHT = "Scene2RioNight";
	
	public static string SCENE_GAME_MOSCOW_DAY = "Scene3MoscowDay";
	public static string SCENE_GAME_MOSCOW_NIGHT = "Scene3MoscowNight";

	public static string SCENE_GAME_Galaxy = "SceneGalaxyTest";
	
	/// <summary>
	/// Static initializers run in textual order, so SCENE_GARAGE is already set here and the next
	/// scene defaults to the garage.
	/// </summary>
	public static string SCENE_NEXT = SCENE_GARAGE;
	
	public const int STATE_MainMenu = 0;
	public const int STATE_ModeCareer = 1;
	public const int STATE_CarShop = 2;
	public const int STATE_CarUpgrade = 3;
	
	/// <summary>
	/// Holds one of the STATE_ constants (0 to 3) and starts at the main menu.
	/// </summary>
	public static int STATE_MENU = STATE_MainMenu;
	
	public static bool isShowingDailyBonus = false;
	
	
	/// <summary>
	/// Logs an error and returns null on a null prefab. The prefab must instantiate to a
	/// GameObject. After parenting, the local position and rotation are zeroed and the scale is set
	/// to one, so the object sits exactly at the parent's origin.
	/// </summary>
	public static GameObject CreateGameObject (Object prefab, Transform parent, string name)
	{
		if (prefab == null) {
			Debug.LogError ("create game object prefab is null");
			return null;
		}
		GameObject go = Object.Instantiate (prefab) as GameObject;
		go.name = name;
		if (parent != null) {
			go.transform.parent = parent;
		}
		
		go.transform.position = Vector3.zero;
		go.transform.rotation = Quaternion.identity;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		return go;
	}
	
	/// <summary>
	/// Keeps the prefab's own rotation and scale and zeroes only the world position. The prefab
	/// must be non-null.
	/// </summary>
	public static GameObject CreateGameObjectNoIdentity (Object prefab, Transform parent, string name)
	{
		GameObject go = Object.Instantiate (prefab) as GameObject;
		go.name = name;
		if (parent != null) {
			go.transform.parent = parent;
		}
		
		go.transform.position = Vector3.zero;
		return go;
	}

	public static GameObject CreateEmptyGameObject (Transform parent, string name)
	{
		GameObject go = new GameObject ();
		go.name = name;
		if (parent != null) {
			go.transform.parent = parent;
		}
		
		go.transform.position = Vector3.zero;
		go.transform.rotation = Quaternion.identity;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		return go;
	}
	
	/// <summary>
	/// Applies the same reset as CreateGameObject to an existing object.
	/// </summary>
	public static void ClearPosition (GameObject gameObject)
	{
		gameObject.transform.position = Vector3.zero;
		gameObject.transform.rotation = Quaternion.identity;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localEulerAngles = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Returns only direct children, in sibling order. The array is empty when root has no
	/// children.
	/// </summary>
	public static Transform[] GetChildren (Transform root)
	{
		Transform[] children = new Transform[root.childCount];
		for (int i=0; i<root.childCount; i++) {
			children [i] = root.GetChild (i);
		}
		return children;
	}
	
	public static void ApplyPrefab (GameObject go)
	{
		SavePrefab (go);
	}

	public static void PrefabApply (GameObject go)
	{
		SavePrefab (go);
	}

	public static void SavePrefab (GameObject go)
	{
	}
	
	/// <summary>
	/// The widget alpha is set to alphaFrom first, so the tween always starts from that value.
	/// Nothing happens unless go carries a UIWidget.
	/// </summary>
	public static void AddTweenAlphaAction (GameObject go, float alphaFrom, float alphaTo, float duration, UITweener.Style style)
	{
		if (go == null) {
			return;
		}
		
		UIWidget ws = go.GetComponent<UIWidget>();
		if (ws == null) {
			return ;
		}
		
		ws.alpha = alphaFrom;
		
		TweenAlpha ta = TweenAlpha.Begin (go,duration,alphaTo);
		ta.enabled = true;
		
		ta.style = style;
	}
	
	/// <summary>
	/// Restores full opacity and disables the tween. Setting the style to Once keeps a later
	/// re-enable from looping. go must be non-null, and it must have a UIWidget whenever it has a
	/// TweenAlpha.
	/// </summary>
	public static void ClearTweenAlphaAction (GameObject go)
	{
		TweenAlpha ta = go.GetComponent<TweenAlpha>();
		if (ta == null) {
			return;
		}
		
		go.GetComponent<UIWidget> ().alpha = 1;
		
		ta.style = UITweener.Style.Once;
		ta.enabled = false;
	}
	
	public static void CheckCarStatus (XCarController carScript)
	{
	}
	
	//修改精灵名字
	public static void ChangeSpriteName (GameObject go, string spriteName,bool changeSize)
	{
		UISprite uiSprite = go.GetComponent<UISprite>();
		if(uiSprite == null)
		{
			return ;
		}
		uiSprite.spriteName = spriteName;
		
		if(changeSize)
		{
			uiSprite.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// All four button states get the same sprite, so hovering or pressing does not swap the image
	/// back to an older one.
	/// </summary>
	public static void ChangeButtonSpriteName (GameObject go, string spriteName)
	{
		ChangeSpriteName(go,spriteName,false);
		
		UIButton button = go.GetComponent<UIButton>();
		
		if (button == null)
		{
			return ;
		}
		
		button.normalSprite = spriteName;
		button.disabledSprite = spriteName;
		button.pressedSprite = spriteName;
		button.hoverSprite = spriteName;
	}
	
	//修改Depth
	public static void ChangeDepth (Transform root, int depth)
	{
		if (root == null) {
			return;
		}

		UIWidget widget = root.GetComponent<UIWidget>();
		if (widget != null) {
			widget.depth = depth;
		}
			
		for (int i=0; i<root.childCount; i++) {
			Transform child = root.GetChild (i);
			ChangeDepth (child, depth + 1);
		}
	}
	
	/// <summary>
	/// Same reset as ClearTweenAlphaAction, but takes a Transform and ignores null.
	/// </summary>
	public static void ClearButtonTweenAlpha (Transform go)
	{
		if (go == null) {
			return;
		}
			
		TweenAlpha ta = go.GetComponent<TweenAlpha>();
		if (ta == null) {
			return;
		}
		
		go.GetComponent<UIWidget> ().alpha = 1;
		
		ta.style = UITweener.Style.Once;
		ta.enabled = false;
	}
	
	//游戏开始GUI场景过渡跑姿势效果(起点，终点)
	public static void MoveToPositionScene (GameObject go, Vector3 startPos, Vector3 endPos, iTween.EaseType easeType, float delay, float time, string onComplete)
	{
		if (go == null) {
			return;
		}

		// Builds a two-point iTween path. The completion message is added only when
		// Utils.isNull(onComplete) is false, and it is sent to go itself.
		Hashtable hash = new Hashtable();
		hash.Add("easeType", easeType);
		hash.Add("path", new Vector3[] { startPos, endPos});
		hash.Add("movetopath", true);			//开启自动缓动
		hash.Add("delay", delay);				//延迟
		hash.Add("orienttopath", false);		//路径跟随
		hash.Add("time", time);					//时间
		
		if (!Utils.isNull (onComplete)) {	//动画结束处理
			hash.Add("oncomplete", onComplete);
			hash.Add("oncompletetarget", go);
		}
		
		iTween.MoveTo(go, hash);
	}
	
	public static void PlayUICenterInOutAnimation (Animation animation, bool isIn, bool isBack)
	{
		if (animation == null) {
			return;
		}

		// In with back plays UICenterIn, in without back plays UICenterIn2, out with back plays
		// UICenterOut2, and out without back plays UICenterOut.
		string animName = string.Empty;
		if (isIn) {
			animName = isBack ? "UICenterIn" : "UICenterIn2";
		} else {
			animName = isBack ? "UICenterOut2" : "UICenterOut";
		}
		
		animation.Play (animName);
		// Dividing by timeScale keeps the clip at real-time speed when the game is slowed. For
		// example, a timeScale of 0.5 gives a speed of 2.
		animation [animName].speed = 1 / Time.timeScale;
	}
	
	public static void PlayUIBottomInOutAnimation (Animation animation, bool isIn)
	{
		if (animation == null) {
			return;
		}
		
		string animName = isIn ? "UIBottomIn" : "UIBottomOut";
		
		animation.Play (animName);
		animation [animName].speed = 1 / Time.timeScale;
	}
	
	/// <summary>
	/// Each overload only fills in a ButtonClickListener already on the object, storing the
	/// listener and the button id. Without one, nothing happens.
	/// </summary>
	public static void InitButtonClickListener (MonoBehaviour script, int buttonId, OnButtonClickListener listener)
	{
		if (script == null) {
			return;
		}
		
		InitButtonClickListener (script.gameObject, buttonId, listener);
	}
	
	public static void InitButtonClickListener (GameObject go, int buttonId, OnButtonClickListener listener)
	{
		if (go == null) {
			return;
		}
		
		ButtonClickListener buttonClick = go.GetComponent<ButtonClickListener> ();
		if (buttonClick == null) {
			return;
		}
		
		buttonClick.buttonClickListener = listener;
		buttonClick.buttonId = buttonId;
	}
	
	public static void InitButtonClickListener (Transform go, int buttonId, OnButtonClickListener listener)
	{
		if (go == null) {
			return;
		}
		
		ButtonClickListener buttonClick = go.GetComponent<ButtonClickListener> ();
		if (buttonClick == null) {
			return;
		}
		
		buttonClick.buttonClickListener = listener;
		buttonClick.buttonId = buttonId;
	}

	//在NGUI中，不能直接对setActive设置
	public static void SetActive (GameObject gameObject, bool active)
	{
		if (gameObject == null) {
			return;
		}
		// SetActiveRecursively applies the state to the object and every descendant.
		gameObject.SetActiveRecursively (active);
	}

	public static void SetActive (Transform transform, bool active)
	{
		if (transform == null) {
			return;
		}
		transform.gameObject.SetActiveRecursively (active);
	}

	public static void SetActive (MonoBehaviour script, bool active)
	{
		if (script == null) {
			return;
		}
		
		if (script.gameObject == null) {
			return;
		}
		
		script.gameObject.SetActiveRecursively (active);
	}

	/// <summary>
	/// A null array is ignored, and null elements fall through to the GameObject overload's null
	/// check.
	/// </summary>
	public static void SetActive (GameObject[] gameObjects, bool active)
	{
		if (gameObjects == null) {
			return;
		}
		
		for (int i=0; i<gameObjects.Length; i++) {
			SetActive (gameObjects [i], active);
		}
	}

	public static void SetActive (Transform[] gameObjects, bool active)
	{
		if (gameObjects == null) {
			return;
		}
		
		for (int i=0; i<gameObjects.Length; i++) {
			// Elements are dereferenced directly, so each Transform must be non-null.
			SetActive (gameObjects [i].gameObject, active);
		}
	}
	
	public static void EnableButton (GameObject go, bool enabled)
	{
		if (go == null) {
			return;
		}
		
		UIButton button = go.GetComponent<UIButton>();
		if (button == null) 
		{
			return ;
		}
		
		// The state is switched together with the component, so a disabled button both looks
		// disabled and stops reacting.
		if (!enabled) 
		{
			button.state = UIButtonColor.State.Disabled;
			button.enabled = false;
		} 
		else 
		{
			button.state = UIButtonColor.State.Normal;
			button.enabled = true;
		}
	}

	
	public static AudioSource CreateAudioSource (Transform transform, string audioName, float minDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
	{
		// A null clip returns null before any object is created. The transform must be non-null.
		if (audioClip == null) {
			return null;
		}
		
		// The source lives on a new child placed at the transform's position and rotation, so it
		// follows that transform.
		GameObject go = new GameObject (audioName);
		go.transform.position = transform.position;
		go.transform.rotation = transform.rotation;
		go.transform.parent = transform;
		
		AudioSource audioSource = go.AddComponent<AudioSource>();
		audioSource.minDistance = minDistance;
		audioSource.volume = volume;
		audioSource.clip = audioClip;
		audioSource.loop = loop;
		if (playNow) {
			audioSource.Play ();
		}
		
		// 播放结束自动消失
		if (destroyAfterFinished) {
			// The object is destroyed after one clip length from creation, even when the sound
			// loops or has not started. For example, a 2.5-second clip is removed after 2.5
			// seconds.
			Object.Destroy (go, audioClip.length);
		}
		
		return audioSource;
	}
}
