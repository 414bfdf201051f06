/*
 * Keeps its GameObject alive across scene loads, and destroys it explicitly when the application
 * quits.
 */
using UnityEngine;

/// <summary>
/// 防止场景移动时对象被销毁
/// </summary>
public class DontDestroyed : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
    void OnApplicationQuit() {
        Destroy(this.gameObject);
    }
}
