using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// Reverse and Forward are negatives of each other, with Toggle at 0.
    /// </summary>
    public enum Direction
    {
        Reverse = -1,               // Play the tween backwards.
        Toggle = 0,                 // Switch to the opposite direction.
        Forward = 1,                // Play the tween forwards.
    }

    /// <summary>
    /// Values line up with Direction: -1 for reverse, 1 for forward, 0 for neither.
    /// </summary>
    public enum DisableCondition
    {
        DisableAfterReverse = -1,   // After a reverse tween, disable the game object (default behavior, saves resources).
        DoNotDisable = 0,           // Do not disable the game object no matter what the tween did.
        DisableAfterForward = 1,    // Disable the game object if the tween finished playing in its forward direction.
    }

    public enum EnableCondition
    {
        DoNothing = 0,              // Do nothing when the object gets enabled.
        EnableThenPlay = 1,         // The object will be enabled, and the tween(s) played there-after.
    }
}
