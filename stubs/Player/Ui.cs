// Part of the console player that stands in for the Unity host: helpers that build the interface
// objects which the scenes and prefabs share. Each object is named after the field that refers to
// it, so a user clicks what the scripts name.
using System.Linq;
using UnityEngine;

public static class Ui
{
	public static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	public static Sprite Art(string name)
	{
		return new Sprite(name);
	}

	public static Sprite[] Arts(params string[] names)
	{
		return names.Select(Art).ToArray();
	}

	public static UI2DSprite Sprite(GameObject parent, string name, string art = null)
	{
		UI2DSprite sprite = Add<UI2DSprite>(parent, name);
		sprite.sprite2D = Art(art ?? name);
		return sprite;
	}

	public static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>
	/// A sprite that takes clicks.
	/// </summary>
	public static UIButton Button(GameObject parent, string name)
	{
		GameObject go = Sprite(parent, name).gameObject;
		go.AddComponent<BoxCollider2D>();
		return go.AddComponent<UIButton>();
	}

	/// <summary>
	/// A toggle whose active sprite shows while it is on.
	/// </summary>
	public static UIToggle Toggle(GameObject parent, string name)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<BoxCollider2D>();
		UIToggle toggle = go.AddComponent<UIToggle>();
		toggle.activeSprite = Sprite(go, "activeSprite", name + "On");
		toggle.activeSprite.alpha = 0;
		return toggle;
	}

	public static ParticleSystem Particles(GameObject parent, string name)
	{
		return Add<ParticleSystem>(parent, name);
	}

	/// <summary>
	/// The five match badges, one for each match won, in order.
	/// </summary>
	public static Sprite[] MatchBadgeSprites()
	{
		return Arts("matchBadge1", "matchBadge2", "matchBadge3", "matchBadge4", "matchBadge5");
	}

	/// <summary>
	/// A hidden container of count badges, each with particles for when it is new.
	/// </summary>
	public static Transform Badges(GameObject parent, string name, int count)
	{
		GameObject container = Go(name, parent, false);
		for (int i = 1; i <= count; i++)
		{
			Sprite(container, "badge" + i, "disabledBadge").gameObject.AddComponent<ParticleSystem>();
		}
		return container.transform;
	}
}
