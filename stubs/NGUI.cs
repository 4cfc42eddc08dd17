// Stand-in for NGUI: a small working replacement for the widgets, buttons, tweens, grid and
// drag-and-drop this game calls, in the global namespace as NGUI's own classes are. UICamera here
// is only the host's way in: it sends a tap or a drag as NGUI's camera would. Not NGUI itself.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public string spriteName;
	public int width, height, depth;
}

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
}

public class UIStretch : MonoBehaviour
{
	public Camera uiCamera;
}

public class EventDelegate
{
	public delegate void Callback();

	public Callback callback;
	public bool oneShot;

	public EventDelegate(Callback callback) { this.callback = callback; }

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}

	/// <summary>A oneShot delegate is dropped once it has run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			if (!list.Contains(d)) continue;
			if (d.oneShot) list.Remove(d);
			d.callback();
		}
	}
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }

	public State state;

	public void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite;

	/// <summary>Enabled, on an active object, with its collider, where it has one, enabled.</summary>
	public bool isEnabled
	{
		get
		{
			BoxCollider box = GetComponent<BoxCollider>();
			return enabled && gameObject.activeInHierarchy && (box == null || box.enabled);
		}
	}

	internal void Click()
	{
		if (!isEnabled) return;
		UIButton previous = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = previous; }
	}
}

/// <summary>The host's way in: a tap or a drag sent as NGUI's camera sends it.</summary>
public static class UICamera
{
	public static void Tap(GameObject target)
	{
		UIButton button = target.GetComponent<UIButton>();
		if (button != null) button.Click();
	}

	/// <summary>Drags an enabled item onto the surface's position and releases it there.</summary>
	public static void Drag(GameObject item, GameObject surface)
	{
		UIDragDropItem drag = item.GetComponent<UIDragDropItem>();
		BoxCollider box = item.GetComponent<BoxCollider>();
		if (drag == null || !drag.enabled || !item.activeInHierarchy || (box != null && !box.enabled)) return;
		drag.Drag(surface);
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseInOut }

	public Method method;
	public float duration = 1f;
	public float tweenFactor;
	public Vector3 from, to;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	int direction = 1;

	/// <summary>What the tween moves: a position, the Euler angles or a scale.</summary>
	protected abstract Vector3 value { get; set; }

	/// <summary>Moves the factor on game time; at either end it stops, then runs onFinished.</summary>
	void Update()
	{
		tweenFactor = Mathf.Clamp(tweenFactor + direction * Time.deltaTime / duration, 0, 1);
		value = Vector3.Lerp(from, to, tweenFactor);
		if (tweenFactor == (direction > 0 ? 1 : 0))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	public void PlayForward() { Play(1); }

	/// <summary>Asked of a tween already at its start, it stays ended.</summary>
	public void PlayReverse() { Play(-1); }

	void Play(int towards)
	{
		direction = towards;
		enabled = towards > 0 ? tweenFactor < 1 : tweenFactor > 0;
	}

	public void SetOnFinished(EventDelegate.Callback callback) { EventDelegate.Set(onFinished, callback); }

	protected static T Begin<T>(GameObject go, float duration, Vector3 target) where T : UITweener, new()
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.from = tween.value;
		tween.to = target;
		tween.tweenFactor = 0;
		tween.direction = 1;
		tween.enabled = true;
		return tween;
	}
}

public class TweenPosition : UITweener
{
	protected override Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin<TweenPosition>(go, duration, pos); }
}

public class TweenRotation : UITweener
{
	protected override Vector3 value { get { return transform.localRotation.eulerAngles; } set { transform.localRotation = Quaternion.Euler(value); } }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot) { return Begin<TweenRotation>(go, duration, rot.eulerAngles); }
}

public class TweenScale : UITweener
{
	protected override Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) { return Begin<TweenScale>(go, duration, scale); }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Custom }
	public delegate void OnReposition();

	public Arrangement arrangement;
	public Sorting sorting;
	public float cellWidth = 200f, cellHeight = 200f;
	public bool repositionNow;
	public Comparison<Transform> onCustomSort;
	public OnReposition onReposition;

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition(GetChildList());
	}

	/// <summary>Active children, sorted by onCustomSort when sorting is Custom.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeSelf) list.Add(transform.GetChild(i));
		if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public Transform GetChild(int index) { return GetChildList()[index]; }

	public void AddChild(Transform trans)
	{
		trans.parent = transform;
		Reposition(GetChildList());
	}

	/// <summary>Lays the others out again without it; the caller moves it elsewhere.</summary>
	public bool RemoveChild(Transform trans)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(trans)) return false;
		Reposition(list);
		return true;
	}

	void Reposition(List<Transform> list)
	{
		for (int i = 0; i < list.Count; i++)
			list[i].localPosition = arrangement == Arrangement.Horizontal ? new Vector3(i * cellWidth, 0) : new Vector3(0, -i * cellHeight);
		if (onReposition != null) onReposition();
	}
}

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;
}

public class UIDragDropItem : MonoBehaviour
{
	Transform startParent;
	Vector3 startPosition;

	protected virtual void OnDragDropStart()
	{
		startParent = transform.parent;
		startPosition = transform.localPosition;
	}

	/// <summary>An item that nobody moved elsewhere goes back to its place.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (transform.parent == startParent) transform.localPosition = startPosition;
	}

	internal void Drag(GameObject surface)
	{
		OnDragDropStart();
		transform.position = surface.transform.position;
		OnDragDropRelease(surface);
	}
}
