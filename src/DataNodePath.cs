/*
 * Serializable record for one node in a graph of nodes: position, rotation and right vector, two
 * arrays of node indexes linking to other nodes, two distances and a checkpoint flag.
 */
using System;
using UnityEngine;

[Serializable]
public class DataNodePath
{
    public int index = -1;
    public Vector3 position;
    public Vector3 rotation;
    public Vector3 right;
    public int[] preIndex;
    public int[] nextIndex;

    public float disToEnd;
    public float disToEndR;

    //--------------other ----------
    public bool isCheckPoint;
}
