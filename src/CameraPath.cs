/*
 * Serializable holder for an array of Transforms that can be edited in the Unity inspector.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;


[Serializable]
public class CameraPath
{
    public Transform[] path;

}
