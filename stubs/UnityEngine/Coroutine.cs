// Stand-in for UnityEngine.Coroutine (Unity 4 engine): a running routine of a MonoBehaviour. It
// resumes once a frame after Update, or when what it yielded is over: WaitForSeconds (game time),
// a WWW (isDone), a nested IEnumerator or another Coroutine (finished).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		float waitUntil = float.MinValue;
		WWW waitWWW;
		Coroutine waitFor;
		internal int lastFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready()
		{
			return !done && Time.frameCount > lastFrame && Time.time >= waitUntil
				&& (waitWWW == null || waitWWW.isDone) && (waitFor == null || waitFor.done);
		}

		// Advances until the routine yields something to wait on, or ends.
		internal void MoveNext()
		{
			lastFrame = Time.frameCount;
			waitUntil = float.MinValue;
			waitWWW = null;
			waitFor = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogError(e.ToString());
					done = true;
					return;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				if (y is WaitForSeconds w)
					waitUntil = Time.time + w.seconds;
				else if (y is WWW www)
					waitWWW = www;
				else if (y is Coroutine c)
					waitFor = c;
				return;
			}
			done = true;
		}
	}
}
