// Stand-in for NGUI's UIGrid (Tasharen NGUI 3.x): lays its active children out in a line, one
// cell apart, when asked to reposition.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			float z = child.localPosition.z;
			child.localPosition = new Vector3(cellWidth * index, 0f, z);
			index++;
		}
	}
}
