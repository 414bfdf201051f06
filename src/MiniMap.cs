/*
 * A rotating minimap centres the map texture on the first car. It shows markers for the other cars
 * and for the finish line only when they fall inside the visible window. Awake reads two corner
 * objects to fix the world extent and the map origin, and it caches the mesh UVs. Each
 * UpdatePlayerPos call then turns world positions into 0..1 map coordinates, remaps the UVs to a
 * window of ±scale around the player, rotates the map by the car's heading, and places the
 * markers. SetMiniMap changes the texture and zoom and keeps the shader values in step.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour {
   public GameObject mapBgX;
   Mesh mapBgMesh;
   Material mapBgMaterial;
   
   public UISprite[] player;
   public GameObject worldCornerLeftUpperObject;
   public GameObject worldCornerRightDownObject;
   public GameObject[] playerFlag;
   public GameObject finishLine;
   
   float width;
   float height;
   
   Vector3 worldCornerLeftUpper;
   Vector3 worldCornerLeftDown;
   Vector3 worldCornerRightDown;
   
   public float scale = 0.05f;
   float scaleX;
   float scaleY;
   public float ratio = 1f;
   
   private Vector2[] uvOriginal;
   private Vector2[] uvScale;
   private Vector2[] uvUsing;
   
   private Vector2 s, e;

   void Awake() {
   		Vector3 sizeDirection = Vector3.zero;
   		
   		// When no corners are assigned, it uses the first two objects tagged "Cornor". Whichever
   		// one is named "cornerLeftUpper" becomes the upper-left corner.
   		if(worldCornerLeftUpperObject == null)
   		{
   			GameObject[] corners = GameObject.FindGameObjectsWithTag("Cornor");
   			if(corners != null && corners.Length >= 2){
   				if(corners[0].name.Equals("cornerLeftUpper"))
   				{
	   				worldCornerLeftUpperObject = corners[0];
	   				worldCornerRightDownObject = corners[1];
   				}
   				else
   				{
	   				worldCornerLeftUpperObject = corners[1];
	   				worldCornerRightDownObject = corners[0];
   				}
   				
   				Debug.Log("========leftUpper: " + worldCornerLeftUpper + "  rightdown: " + worldCornerRightDown);
   			}
   		}
   		 
   		if(worldCornerLeftUpperObject != null && worldCornerRightDownObject!=null)
   		{
   			worldCornerLeftUpper = worldCornerLeftUpperObject.transform.position;
   			worldCornerRightDown = worldCornerRightDownObject.transform.position;
   			sizeDirection= worldCornerRightDown - worldCornerLeftUpper;
    		// The lower-left corner, with x from the upper-left corner and z from the lower-right,
    		// is the origin that every position is measured from.
    		worldCornerLeftDown = new Vector3(worldCornerLeftUpper.x, 0, worldCornerRightDown.z);
    	}else{
   			Debug.Log(" minimap no cornor found!");
    	}
    	
		width = Mathf.Abs(sizeDirection.x);
   		height = Mathf.Abs(sizeDirection.z);
   		Debug.Log("-----miniMap: " + width + "  " + height + "  [" + worldCornerLeftDown + "]");
   		
   		ratio = width / height;
   		
		mapBgMesh = mapBgX.GetComponent<MeshFilter>().mesh;
		int length = mapBgMesh.uv.Length;
		uvOriginal = new Vector2[length];
		uvScale = new Vector2[length];
		uvUsing = new Vector2[length];
		
		for(int i=0; i< length; i++)
		{
			uvOriginal[i] = mapBgMesh.uv[i];
		}
		
        scaleX = scale;
        // Multiplying by ratio makes the window cover the same world distance on both axes. For
        // example, a 400×200 map gives ratio 2, so scale 0.05 gives scaleX 0.05 and scaleY 0.1,
        // which is 20 units each way.
        scaleY = scale * ratio;
        
		mapBgMaterial = mapBgX.renderer.material;
		mapBgMaterial.SetFloat("_XXen", scaleX);
		mapBgMaterial.SetFloat("_YYen", scaleY);
		mapBgMaterial.SetFloat("_XRLen", 1.5f/scaleX);
		mapBgMaterial.SetFloat("_YRLen", 1.5f/scaleY);
   }
   
   void Start () {
   		Debug.Log("1231234 mini map  start : " + Screen.width + "  " + 1.0f*Screen.width/Screen.height); 
   		// The minimap's x position depends on the aspect ratio. A 4:3 screen (1.33) gets -1.2 and
   		// a 16:9 screen (1.78) gets -1.34.
   		if(1.0f*Screen.width/Screen.height  < 1.5f)
   		{
   			transform.position = new Vector3(-1.2f, transform.position.y, transform.position.z);
   		}
   		else
   		{
   			transform.position = new Vector3(-1.34f, transform.position.y, transform.position.z);
   		}
   }
 
   public void SetMiniMap(Texture miniMapTexture, float scale){
   	  this.scale = scale;
   	  scaleX = scale;
      scaleY = scale * ratio;
   	  // The material may be fetched here as well, in case this runs before Awake. Until Awake
   	  // runs, ratio still holds its serialized value.
   	  if(mapBgMaterial == null)mapBgMaterial = mapBgX.renderer.material;
      mapBgMaterial.SetTexture("_MainTex", miniMapTexture);
      mapBgMaterial.SetFloat("_XXen", scaleX);
      mapBgMaterial.SetFloat("_YYen", scaleY);
      mapBgMaterial.SetFloat("_XRLen", 1.5f/scaleX);
      mapBgMaterial.SetFloat("_YRLen", 1.5f/scaleY);
   }
   
   public void UpdatePlayerPos(XCarController[] cars, Transform finishLineTransform)
   {
   		// Index 0 must be the player's car, because the map is centred on it.
   		if(cars == null || cars.Length < 1 || cars[0] == null || !gameObject.active)return;
   		
   		Vector3 position =  cars[0].transform.position - worldCornerLeftDown;
   		
   		float x = Mathf.Abs(position.x)/width; 
   		float y = Mathf.Abs(position.z)/height;
   		
   		// Normalized position over the map, from 0 to 1 when the car is inside the corners.
   		s.x = x - scaleX;
   		e.x = x + scaleX;
   		s.y = y - scaleY;
   		e.y = y + scaleY;
   		
   		for(int i=0; i< uvOriginal.Length; i++)
   		{
   				uvScale[i] = uvOriginal[i];
   				uvUsing[i] = uvOriginal[i];
   				// Maps the original UVs from 0..1 onto s..e. For example, with x 0.5 and scaleX
   				// 0.05, UV 0 becomes 0.45 and UV 1 becomes 0.55.
   				uvUsing[i].x = uvUsing[i].x*2*scaleX + s.x;
   				uvUsing[i].y = uvUsing[i].y*2*scaleY + s.y;
   				
   				uvScale[i] = uvUsing[i];
   		}
   		
		mapBgMesh.uv = uvUsing;
   		mapBgMaterial.SetFloat("_Xcenter", x);
   		mapBgMaterial.SetFloat("_Ycenter", y);

   
   		// rotate map
   		Vector3 v = cars[0].transform.forward;
   		// The car's XZ heading is compared with +Y, giving 0..360 degrees. The map is turned by
   		// the negative of that angle so it follows the car's heading.
   		float angle = angle_360(new Vector3(v.x, v.z, 0), new Vector3(0,1,0));
   		mapBgX.transform.localEulerAngles = new Vector3(0, 180, -angle);
   		
   		UpdateAIPos(x, y, cars);
   		UpdateFinishLinePos(x, y, finishLineTransform);
   }
   
   void UpdateAIPos(float centerX, float centerY, XCarController[] aiCars)
   {
   		// Starts at 1 because element 0 is the player. Flags with no matching car are hidden.
   		for(int i=1; i< playerFlag.Length; i++)
   		{
   			if(i < aiCars.Length && aiCars[i] != null)
   			{
	   			Vector3 position =  aiCars[i].transform.position - worldCornerLeftDown;
		   		float x = Mathf.Abs(position.x)/width; 
		   		float y = Mathf.Abs(position.z)/height;
		   		
		   		float dx = Mathf.Abs(x - centerX);
		   		float dy = Mathf.Abs(y - centerY);
		   		// Only cars inside the visible window get a flag.
		   		if(dx < scaleX && dy < scaleY)
		   		{
		   			dx = dx*1.5f/scaleX;
		   			dy = dy*1.5f/scaleY;
		   			// The fade uses the larger scaled offset. With scaleX 0.05 and dx 0.025, the
		   			// scaled value is 0.75, so alpha is 0.25. Alpha falls to 0 at two thirds of
		   			// the half-window and goes negative beyond that.
		   			float d = 1 - (dx > dy ? dx : dy);
		   			
		   			GameHelper.SetActive(playerFlag[i], true);
			   		// Local position stays between -0.5 and 0.5. The x offset is negated while the
			   		// y offset is not.
			   		float deltX = -0.5f * (x - centerX)/scaleX;
			   		float deltY = 0.5f * (y - centerY)/scaleY;
			   		playerFlag[i].transform.localPosition = new Vector3(deltX, deltY, 0.1f);
			   		
			   		playerFlag[i].renderer.material.SetColor("_Color", new Color(1, 1,1, d));
			   	}else{
			   		GameHelper.SetActive(playerFlag[i], false);
			   	}
		   	}
		   	else
		   	{
		   		GameHelper.SetActive(playerFlag[i], false);
		   	}
   		}
   }
   
   /// <summary>
   /// The transform parameter hides the component's own transform inside this method. A null or
   /// inactive finish line hides the marker.
   /// </summary>
   void UpdateFinishLinePos(float centerX, float centerY, Transform transform)
   {
   		if(transform == null || !transform.gameObject.active)
   		{
   			GameHelper.SetActive(finishLine, false);
   			return;
   		}
   		Vector3 v = transform.forward;
   		float angle = angle_360(new Vector3(v.x, v.z, 0), new Vector3(0,1,0));
   		
   		Vector3 position =  transform.position - worldCornerLeftDown;
   		float x = Mathf.Abs(position.x)/width; 
   		float y = Mathf.Abs(position.z)/height;
   		
   		float dx = Mathf.Abs(x - centerX);
   		float dy = Mathf.Abs(y - centerY);
   		if(dx < scaleX && dy < scaleY)
   		{
   			dx = dx*1.5f/scaleX;
   			dy = dy*1.5f/scaleY;
   			float d = 1 - (dx > dy ? dx : dy);
   			
   			GameHelper.SetActive(finishLine, true);
	   		float deltX = -0.5f * (x - centerX)/scaleX;
	   		float deltY = 0.5f * (y - centerY)/scaleY;
	   		finishLine.transform.localPosition = new Vector3(deltX, deltY, 0.1f);
	   		// Unlike the car flags, the finish line marker is also rotated by the finish line's
	   		// own heading.
	   		finishLine.transform.localEulerAngles = new Vector3(0, 0, angle);
	   		finishLine.renderer.material.SetColor("_Color", new Color(1, 1,1, d));
	   	}else{
	   		GameHelper.SetActive(finishLine, false);
	   	}
   }
   
	/// <summary>
	/// Returns 0..360 degrees with the sign taken from the cross product's z, which equals from_.x
	/// when to_ is +Y. For example, (1,0,0) gives 90 and (-1,0,0) gives 270. A vector pointing
	/// straight along +Y gives 360, not 0.
	/// </summary>
	float angle_360( Vector3 from_, Vector3 to_ )   
	{   
		Vector3 v3 = Vector3.Cross( from_, to_ );   
		if ( v3.z > 0 )   
			return Vector3.Angle( from_, to_ );   
		else   
			return 360 - Vector3.Angle( from_, to_ );   
	} 
   
}
