/*
 * Serializable start record with position, rotation and offset, plus a component whose Start and
 * Update do nothing.
 */
using UnityEngine;
[System.Serializable]
public class DataStartingPoint
{
    public Vector3 position;
    public Vector3 rotation;
    public float offset;
}
public class StartingPoint : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
