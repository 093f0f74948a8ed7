// Stand-in for NGUI's EventDelegate (headless, for this game's scripts).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;

	private Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		if (other == null) return false;
		if (mCallback != null) return mCallback.Equals(other.mCallback);
		return other.mCallback == null;
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : 0; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null) { list.RemoveAt(i); continue; }
			del.Execute();
			if (i >= list.Count || list[i] != del) continue;
			if (del.oneShot) list.RemoveAt(i);
			else i++;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		return Add(list, del);
	}

	private static EventDelegate Add(List<EventDelegate> list, EventDelegate del)
	{
		// A null list gives null here without the warning that NGUI logs in this case.
		if (list == null) return null;
		foreach (EventDelegate existing in list)
		{
			if (existing.Equals(del)) return existing;
		}
		list.Add(del);
		return del;
	}
}
