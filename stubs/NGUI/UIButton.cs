// Stands in for NGUI's buttons and click events: UIButtonColor, UIButton, EventDelegate, UIEventListener.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    Callback callback;

    public EventDelegate(Callback callback)
    {
        this.callback = callback;
    }

    // The same callback is added once only.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate del in list)
        {
            if (del.callback == callback) return del;
        }
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        return Add(list, callback);
    }

    // Runs a copy, so a callback may change the list.
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            if (del.callback != null) del.callback();
        }
    }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Disabled }

    // Nothing here draws a button: its state is not kept.
    public void SetState(State state, bool instant)
    {
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    // A disabled button takes no clicks.
    public void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    public void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}
