// Stand-in for NGUI's UITexture (Tasharen NGUI 3.x): keeps the texture shown.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
