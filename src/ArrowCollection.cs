/*
 * Flips arrow markers between two directions by shifting the texture offsets on their materials.
 * Awake applies the current level's is_reverse flag when level data exists. directionFlag records
 * the direction already applied, so a repeated request for that direction does nothing.
 */
using UnityEngine;

public class ArrowCollection : MonoBehaviour 
{
	public GameObject[] arrowNormalArray;
	public Animation[] arrowAnimationArray;
	private bool directionFlag;
	static Vector2 texOffset = new Vector2(0, 0.5f);

	void Awake()
	{
		directionFlag = false;

		if (ItemManager.Instance.dataLevel != null) 
		{
			SetArrowDirection(ItemManager.Instance.dataLevel.is_reverse);
		}
	}

	/// <summary>
	/// Each real flip adds texOffset (0, 0.5) to every offset, so two flips add (0, 1) in total.
	/// Animated arrows also play zhishiUVReverse on every flip, in either direction. Null entries
	/// and entries without a renderer are skipped.
	/// </summary>
	public void SetArrowDirection(bool antiClockwise)
	{
		if (antiClockwise == directionFlag)
			return;
		directionFlag = !directionFlag;

		for (int i = 0; i < arrowNormalArray.Length; i++) 
		{
			if(arrowNormalArray[i] == null || arrowNormalArray[i].renderer == null)
				continue;
			Vector2 offset = arrowNormalArray[i].renderer.material.GetTextureOffset("_MainTex");
			arrowNormalArray[i].renderer.material.SetTextureOffset("_MainTex", offset + texOffset);
		}

		for (int i = 0; i < arrowAnimationArray.Length; i++)
		{
			if(arrowAnimationArray[i] == null || arrowAnimationArray[i].renderer == null)
				continue;

			arrowAnimationArray[i].Play("zhishiUVReverse");
			Vector2 offset = arrowAnimationArray[i].renderer.material.GetTextureOffset("_MainTex");
			arrowAnimationArray[i].renderer.material.SetTextureOffset("_MainTex", offset + texOffset);
		}
	}
}
