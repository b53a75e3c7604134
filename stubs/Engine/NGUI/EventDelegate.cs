// Stand-in for NGUI's EventDelegate (UI kit): a list entry that calls a parameterless callback.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback callback)
    {
        mCallback = callback;
    }

    // Adds the callback unless the list already holds it; returns the entry.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null) return null;
        foreach (EventDelegate del in list)
        {
            if (del.mCallback == callback) return del;
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].mCallback == callback)
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    // Calls every entry in order; a callback may change the list while it runs.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del.mCallback != null) del.mCallback();
        }
    }
}
