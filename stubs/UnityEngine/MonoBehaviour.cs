// Stand-in for UnityEngine.MonoBehaviour (Unity 4 engine): the base of game scripts; coroutines
// and timed invokes run on EngineLoop's frames.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Runs the routine up to its first yield now, the rest on later frames.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			EngineLoop.coroutines.Add(c);
			c.MoveNext();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			object routine = EngineLoop.Call(this, methodName, null, false);
			return routine is IEnumerator e ? StartCoroutine(e) : null;
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			EngineLoop.invokes.RemoveAll(i => i.owner == (object)this);
		}
	}
}
