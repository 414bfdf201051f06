/*
 * On start, scales the attached GUI texture's pixel inset by the global screen scale. The static
 * flag makes the global setup run only once.
 */
using UnityEngine;

public class PicFitScreen : MonoBehaviour {
	
	public static bool flag;
	// Use this for initialization
	void Start () {
		if(!flag)
			GlobalDefine.init(true);
		flag = true;
		// X and width use the horizontal scale, and y and height use the vertical scale, so an x
		// of 100 at a scale of 1.5 becomes 150.
		float x = guiTexture.pixelInset.x * GlobalDefine.screenScale.x;
		float y = guiTexture.pixelInset.y * GlobalDefine.screenScale.y;
		float w = guiTexture.pixelInset.width * GlobalDefine.screenScale.x;
		float h = guiTexture.pixelInset.height * GlobalDefine.screenScale.y;
		guiTexture.pixelInset = new Rect(x, y, w, h);
	}
}
