// Stand-in for the sprite/GUI kit: packed sprites with named animations, sprite texts, the scroll
// list and its item containers, toggle buttons, the panel manager, sliders and buttons. Nothing is
// drawn; each keeps the state that the scripts and the host read.
using System.Collections.Generic;
using UnityEngine;

// What sprites, texts and buttons share: a colour and being shown or hidden.
public class KitElement : MonoBehaviour
{
	Color m_Color = Color.white;
	bool m_Hidden;

	public Color Color { get { return m_Color; } }
	public void SetColor(Color color) { m_Color = color; }
	public void Hide(bool hide) { m_Hidden = hide; }
	public bool IsHidden() { return m_Hidden; }
}

// One named animation: its frame count, frames per second and whether it loops.
public class Anim
{
	public string name;
	public int frameCount = 1;
	public float framerate = 15f;
	public bool loop = true;
	internal int m_Frame;

	public Anim(string name, int frameCount, float framerate, bool loop)
	{
		this.name = name;
		this.frameCount = frameCount;
		this.framerate = framerate;
		this.loop = loop;
	}

	public int GetFrameCount() { return frameCount; }
	public int GetCurPosition() { return m_Frame; }
}

// Plays animation 0 from the start; frames advance with the animation's framerate.
public class PackedSprite : KitElement
{
	public float width = 1f;
	public float height = 1f;
	public Anim[] animations = new Anim[0];

	int m_CurAnim;
	bool m_Animating = true;
	float m_Elapsed;

	public int CurAnimIndex { get { return m_CurAnim; } }

	public void PlayAnim(int index) { PlayAnim(index, 0); }

	public void PlayAnim(int index, int frame)
	{
		m_CurAnim = index;
		m_Animating = true;
		m_Elapsed = 0f;
		animations[index].m_Frame = frame < animations[index].frameCount ? frame : animations[index].frameCount - 1;
	}

	public bool IsAnimating() { return m_Animating; }

	public Anim GetCurAnim() { return m_CurAnim < animations.Length ? animations[m_CurAnim] : null; }

	public Anim GetAnim(string name)
	{
		foreach (Anim anim in animations)
		{
			if (anim.name == name)
			{
				return anim;
			}
		}
		return null;
	}

	public void SetFramerate(float fps)
	{
		Anim anim = GetCurAnim();
		if (anim != null)
		{
			anim.framerate = fps;
		}
	}

	void Update()
	{
		Anim anim = GetCurAnim();
		if (anim == null || !m_Animating || anim.framerate <= 0f)
		{
			return;
		}
		for (m_Elapsed += Time.deltaTime; m_Elapsed >= 1f / anim.framerate; m_Elapsed -= 1f / anim.framerate)
		{
			if (anim.m_Frame + 1 < anim.frameCount)
			{
				anim.m_Frame++;
			}
			else if (anim.loop)
			{
				anim.m_Frame = 0;
			}
			else
			{
				m_Animating = false;
				return;
			}
		}
	}
}

public class SpriteText : KitElement
{
	public string Text = "";
}

public class BTButton : KitElement { }

public class UISlider : MonoBehaviour
{
	public float Value;
	public float defaultValue;
}

// Cycles through its states in order.
public class UIStateToggleBtn : MonoBehaviour
{
	public int stateCount = 2;
	int m_State;

	public int StateNum { get { return m_State; } }
	public void SetToggleState(int state) { m_State = state; }
	public void ToggleState() { m_State = (m_State + 1) % stateCount; }
}

// An item of a list: finds its texts by the name of the child that holds them.
public class UIListItemContainer : MonoBehaviour
{
	public SpriteText GetTextElement(string name)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.name == name)
			{
				return child.gameObject.GetComponent<SpriteText>();
			}
		}
		return null;
	}
}

// Items are copies of a prefab, kept as children of the list in order.
public class UIScrollList : MonoBehaviour
{
	List<GameObject> m_Items = new List<GameObject>();

	public int Count { get { return m_Items.Count; } }

	public UIListItemContainer CreateItem(GameObject prefab)
	{
		GameObject item = (GameObject)Instantiate(prefab);
		item.transform.parent = transform;
		m_Items.Add(item);
		return item.GetComponent<UIListItemContainer>();
	}

	public void ClearList(bool destroy)
	{
		foreach (GameObject item in m_Items)
		{
			item.transform.parent = null;
			if (destroy)
			{
				Destroy(item);
			}
		}
		m_Items.Clear();
	}
}

// Shows the one child panel with the given name and hides the others.
public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION
	{
		FORWARD,
		BACK,
	}

	public void BringIn(string panel) { BringIn(panel, MENU_DIRECTION.FORWARD); }

	public void BringIn(string panel, MENU_DIRECTION direction)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			child.SetActiveRecursively(child.name == panel);
		}
		Host.Events.Add("panel " + panel);
	}
}
