using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of one effect prefab. An instance that has switched itself off (FxAutoDestruct with
/// Deactivate) is reused; a new one is made only while every instance is still playing.
/// </summary>
public class ObjectPooling : MonoBehaviour
{
	public GameObject prefab;

	// slower hits than this (kph) strike no sparks
	public float minSparkSpeed = 20;

	List<GameObject> instances = new List<GameObject>();

	GameObject GetInstance(Vector3 position)
	{
		GameObject go = null;
		for (int i = 0; i < instances.Count; i++)
		{
			if (instances[i] != null && !instances[i].activeSelf)
			{
				go = instances[i];
				break;
			}
		}

		if (go == null)
		{
			go = GameHelper.CreateGameObject(prefab, transform, prefab.name + instances.Count);
			instances.Add(go);
		}

		go.transform.position = position;
		GameHelper.SetActive(go, true);

		ParticleSystem particle = go.GetComponent<ParticleSystem>();
		if (particle != null)
		{
			particle.Play();
		}
		return go;
	}

	public void CollisionSpark(Collision collision, float carSpeed)
	{
		if (prefab == null || collision.contacts.Length == 0 || Mathf.Abs(carSpeed) < minSparkSpeed)
		{
			return;
		}

		GameObject spark = GetInstance(collision.contacts[0].point);
		spark.transform.forward = collision.contacts[0].normal;
	}

	public GameObject CarExplosion(Vector3 position)
	{
		if (prefab == null)
		{
			return null;
		}

		return GetInstance(position);
	}
}
