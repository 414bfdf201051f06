/*
 * Gives each subclass type one registered component, reached through the static Instance. Awake
 * registers the first one and destroys the GameObject of any later duplicate, and OnDestroy frees
 * the slot.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    protected static Singleton<T> _instance;

    protected Singleton () {}

    public static T Instance
    {
        get
        {
            if (object.ReferenceEquals(_instance, null))
            {
                return null;
            }
            return _instance as T;
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
            _instance = this;
        else 
        if(_instance != this){
            Debug.LogWarning ("one instance already created :" + _instance.name + " destroy this new one!");
            // Destroys the whole GameObject, not only this component.
            Destroy (gameObject);
            return;
        }
    }

    protected virtual void OnDestroy()
    {
        if(_instance == this)
            _instance = null;
    }

}
