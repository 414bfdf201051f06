/*
 * Copies color onto the attached GUITexture once, on Awake, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUITextureColor : MonoBehaviour
{
	public Color color;

	void Awake()
	{
		guiTexture.color = color;
	}
}
