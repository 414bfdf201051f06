/*
 * Once enabled, checks the attached particle system every half second; when it and its children
 * have no live particles, it destroys the object, deactivates it or stops the system, as
 * finishAction selects, then ends the check.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class FxAutoDestruct : MonoBehaviour
{
    public enum ActionWhenFinish
    {
        Destroy, Deactivate, Stop
    };

    public ActionWhenFinish finishAction;

    void OnEnable()
    {
        // Runs on each enable, so a deactivated and reactivated object is watched again.
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // Passing true also counts particles in child systems.
            if (!GetComponent<ParticleSystem>().IsAlive(true))
            {
                switch (finishAction)
                {
                    case ActionWhenFinish.Destroy:
                        GameObject.Destroy(this.gameObject);
                        break;
                    case ActionWhenFinish.Deactivate:
                        this.gameObject.SetActive(false);
                        break;
                    case ActionWhenFinish.Stop:
                        GetComponent<ParticleSystem>().Stop();
                        break;
                }
                // Leaves the loop, so the chosen action runs once.
                break;
            }
        }
    }
}
