/*
 * While enabled, cycles the fire material through four texture offsets every 0.05 seconds, and
 * stops when disabled.
 */
using UnityEngine;

public class CarTrailFire : MonoBehaviour 
{
	int index = 0;
	public Material animMaterial;
	public GameObject[] PartFire;
	void OnEnable()
	{
		InvokeRepeating("TextureAnimation", 0.0f, 0.05f);
	}
	
	void OnDisable()
	{
		CancelInvoke();
	}
	
	private void PlayAnimation()
	{
        for(int i = 0; i < PartFire.Length; i++)
        {
			PartFire[i].animation.Play();
        }
	}
	
	private void TextureAnimation()
	{
		// Indices 0 to 3 give the offsets (0,0), (0.5,0.5), (1,0) and (1.5,0.5).
		animMaterial.mainTextureOffset = new Vector2(0.5f * index, 0.5f * (index & 1));
		
		index++;
		
		if (index > 3)
		{
			index = 0;	
		}
	}
}
