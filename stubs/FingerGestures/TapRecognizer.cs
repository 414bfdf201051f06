// Stand-in for FingerGestures' TapRecognizer (William Ravaine): the game only keeps a reference to
// one; no taps are recognized here.
using UnityEngine;

public class TapRecognizer : MonoBehaviour
{
}
