/*
 * Declares an empty component, so adding it only tags a GameObject with this type.
 */
using UnityEngine;

public class XRoadNode : MonoBehaviour
{
}
