// Stand-in for the NGUI interface kit (global namespace, as NGUI's classes are), written from what
// this project's scripts call. Nothing is drawn: widgets keep their state (text, sprite, alpha,
// anchors) and the player's screen command prints it. A widget is visible when it is active, not
// transparent and inside the clip region of its panel.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A callback in a button's, toggle's or input's list.
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback _callback;

	private EventDelegate(Callback callback)
	{
		_callback = callback;
	}

	/// <summary>
	/// A callback already in the list is not added again.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate existing = list.FirstOrDefault(d => d._callback == callback);
		if (existing != null)
		{
			return existing;
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		int index = list.FindIndex(d => d._callback == callback);
		if (index >= 0)
		{
			list.RemoveAt(index);
		}
		return index >= 0;
	}

	/// <summary>
	/// Runs the list in order; a callback may add to it or remove from it while it runs.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		for (int i = 0; i < list.Count;)
		{
			EventDelegate current = list[i];
			current._callback();
			if (i < list.Count && list[i] == current)
			{
				i++;
			}
		}
	}
}

/// <summary>
/// Turns the user's input into NGUI events.
/// </summary>
public class UICamera : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public static VoidDelegate onClick;

	/// <summary>
	/// A click that hit the object: onClick hears it, then the object's scripts get OnClick.
	/// </summary>
	public static void Click(GameObject go)
	{
		if (onClick != null)
		{
			onClick(go);
		}
		go.SendMessage("OnClick");
	}
}

public abstract class UIRect : MonoBehaviour
{
	public enum AnchorUpdate
	{
		OnUpdate
	}

	/// <summary>
	/// Where one side sits: a fraction of the target's side plus a number of pixels.
	/// </summary>
	public class AnchorPoint
	{
		public float relative;
		public int absolute;

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = (int)Math.Floor(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0);
	public AnchorPoint rightAnchor = new AnchorPoint(1);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public Material material;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// The alpha times that of every widget and panel above; a disabled panel draws nothing.
	/// </summary>
	public float finalAlpha
	{
		get
		{
			float product = 1;
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIRect rect = t.GetComponent<UIRect>();
				product *= rect == null ? 1 : rect is UIPanel && !rect.enabled ? 0 : rect.alpha;
			}
			return product;
		}
	}

	public bool isVisible
	{
		get
		{
			UIPanel panel = UIPanel.Clipping(transform);
			return isActiveAndEnabled && finalAlpha > 0.001f && (panel == null || panel.Contains(this));
		}
	}
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

/// <summary>
/// Draws its widgets; with clipSize set it shows only what lies in the clip region, which
/// clipOffset moves in the panel's space.
/// </summary>
public class UIPanel : UIRect
{
	private float _alpha = 1;

	public int depth;
	public Vector2 clipSize;
	public Vector2 clipOffset;

	public override float alpha
	{
		get { return _alpha; }
		set { _alpha = value; }
	}

	/// <summary>
	/// Rebuilds what the panel draws; nothing is drawn here.
	/// </summary>
	public void Refresh()
	{
	}

	internal static UIPanel Clipping(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null && panel.enabled && panel.clipSize.x > 0)
			{
				return panel;
			}
		}
		return null;
	}

	internal bool Contains(UIWidget widget)
	{
		Vector3 offset = widget.transform.position - transform.position;
		return Math.Abs(offset.x - clipOffset.x) * 2 < clipSize.x + widget.width && Math.Abs(offset.y - clipOffset.y) * 2 < clipSize.y + widget.height;
	}
}

public class UIRoot : MonoBehaviour
{
	public bool fitWidth;
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

/// <summary>
/// Lays its children out in a row, cellWidth apart, in the frame after repositionNow is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200;
	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			int i = 0;
			foreach (Transform child in transform)
			{
				child.localPosition = new Vector3(cellWidth * i++, 0, 0);
			}
		}
	}

	public Transform GetChild(int index)
	{
		return transform.GetChild(index);
	}
}

/// <summary>
/// Scrolls the panel above it so that a child comes to its centre, moving a spring's way.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public delegate void OnFinished();

	public OnCenterCallback onCenter;
	public OnFinished onFinished;
	public float springStrength = 8;

	private UIPanel _panel;
	private Vector3 _target;
	private bool _moving;

	public GameObject centeredObject { get; private set; }

	/// <summary>
	/// Sets centeredObject and calls onCenter at once, and onFinished once the move is done.
	/// </summary>
	public void CenterOn(Transform target)
	{
		_panel = UIPanel.Clipping(transform);
		Vector3 offset = target.position - _panel.transform.position - (Vector3)_panel.clipOffset;
		_target = _panel.transform.localPosition - new Vector3(offset.x, offset.y, 0);
		_moving = true;
		centeredObject = target.gameObject;
		if (onCenter != null)
		{
			onCenter(centeredObject);
		}
	}

	void Update()
	{
		if (!_moving || _panel == null)
		{
			return;
		}
		Vector3 before = _panel.transform.localPosition;
		Vector3 after = Vector3.Lerp(before, _target, 1 - (float)Math.Exp(-springStrength * Time.deltaTime));
		_moving = (_target - after).magnitude > 0.5f;
		if (!_moving)
		{
			after = _target;
		}
		_panel.transform.localPosition = after;
		_panel.clipOffset = (Vector3)_panel.clipOffset - (after - before);
		if (!_moving && onFinished != null)
		{
			onFinished();
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	private float _value = 1;

	public UIWidget foregroundWidget;

	public float value
	{
		get { return _value; }
		set { _value = Math.Max(0, Math.Min(1, value)); }
	}
}

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Disabled
	}

	public State state { get; private set; }

	public void SetState(State state, bool instant)
	{
		this.state = state;
	}
}

public class UIButton : UIButtonColor
{
	private Sprite _normalSprite2D;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// The sprite the button shows; its UI2DSprite takes it at once.
	/// </summary>
	public Sprite normalSprite2D
	{
		get { return _normalSprite2D; }
		set
		{
			_normalSprite2D = value;
			UI2DSprite sprite = GetComponent<UI2DSprite>();
			if (sprite != null)
			{
				sprite.sprite2D = value;
			}
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}

/// <summary>
/// Scales a button while it is pressed or hovered; the player sends neither.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
}

public class UIToggle : MonoBehaviour
{
	private bool _value;

	public UIWidget activeSprite;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>
	/// A change shows or hides activeSprite and runs onChange.
	/// </summary>
	public bool value
	{
		get { return _value; }
		set
		{
			if (_value == value)
			{
				return;
			}
			_value = value;
			if (activeSprite != null)
			{
				activeSprite.alpha = value ? 1 : 0;
			}
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}
}

public class UIInput : MonoBehaviour
{
	private string _value = "";

	public UILabel label;
	public bool isSelected;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	/// <summary>
	/// A change shows in the label and runs onChange.
	/// </summary>
	public string value
	{
		get { return _value; }
		set
		{
			if (_value == value)
			{
				return;
			}
			_value = value;
			if (label != null)
			{
				label.text = value;
			}
			EventDelegate.Execute(onChange);
		}
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}

public static class NGUITools
{
	/// <summary>
	/// A copy of the prefab under parent, at its origin with scale one.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localEulerAngles = Vector3.zero;
		return go;
	}

	/// <summary>
	/// Puts the object's panels in front of every other panel.
	/// </summary>
	public static void BringForward(GameObject go)
	{
		UIPanel[] own = go.GetComponentsInChildren<UIPanel>(true);
		int front = UnityEngine.Object.FindObjectsOfType<UIPanel>().Except(own).Select(p => p.depth).DefaultIfEmpty(0).Max();
		foreach (UIPanel panel in own)
		{
			panel.depth = ++front;
		}
	}

	/// <summary>
	/// Sends the message to every active object.
	/// </summary>
	public static void Broadcast(string funcName)
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			t.gameObject.SendMessage(funcName);
		}
	}
}
