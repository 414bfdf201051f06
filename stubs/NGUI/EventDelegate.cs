// Stand-in for NGUI's EventDelegate (Tasharen NGUI 3.x): a callback kept in a list and run with
// the others in it.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
		}
	}

	// Replaces whatever the list held with this one delegate.
	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}

	// Runs each delegate in order; a callback may change the list meanwhile.
	public static void Execute(List<EventDelegate> list)
	{
		List<EventDelegate> copy = new List<EventDelegate>(list);
		for (int i = 0; i < copy.Count; i++)
		{
			if (copy[i] != null)
			{
				copy[i].Execute();
			}
		}
	}
}
