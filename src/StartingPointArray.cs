/*
 * Serializable wrapper holding an array of Transforms for the Unity inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class StartingPointArray
{
    public Transform[] startingPoints;
}
