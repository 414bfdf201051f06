using UnityEngine;

/// <summary>
/// Runs in the editor as well, so the fill can be previewed without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class TweenPath : MonoBehaviour {

    public float percent = 0;
    public UISprite sprite;

	// Update is called once per frame
	void Update () 
    {
        if (sprite != null)
        {
            // The small offset keeps the sprite slightly filled even when percent is zero.
            sprite.fillAmount = percent + 0.01f;
        }
	}
}
