// Stand-in for the iTween tween helper: moves and fades an object over time with an easing curve,
// then sends the oncomplete message to oncompletetarget (or to the object itself).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInSine,
		easeOutSine,
	}

	Vector3 m_Amount;
	Vector3 m_Moved;
	bool m_Fade;
	float m_FromAlpha;
	float m_ToAlpha;
	float m_Time = 1f;
	float m_Elapsed;
	/// <summary>
	/// iTween itself defaults to easeOutExpo; here an unset easetype moves linearly.
	/// </summary>
	EaseType m_EaseType = EaseType.linear;
	GameObject m_CompleteTarget;
	string m_OnComplete;

	// Nothing to load ahead of time here.
	public static void Init(GameObject target) { }

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd trailing argument is dropped silently; iTween logs an error and returns null for
		// an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, "move by " + args["amount"]);
		tween.m_Amount = (Vector3)args["amount"];
	}

	public static void FadeFrom(GameObject target, float alpha, float time)
	{
		iTween tween = Launch(target, Hash("time", time), "fade from " + alpha);
		tween.Fade(alpha, Alpha(target));
		SetAlpha(target, alpha);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, "fade to " + args["alpha"]);
		tween.Fade(Alpha(target), System.Convert.ToSingle(args["alpha"]));
	}

	static iTween Launch(GameObject target, Hashtable args, string what)
	{
		iTween tween = target.AddComponent<iTween>();
		Host.Events.Add("tween " + target.name + " " + what);
		if (args.ContainsKey("time"))
		{
			tween.m_Time = System.Convert.ToSingle(args["time"]);
		}
		if (args.ContainsKey("easetype"))
		{
			tween.m_EaseType = (EaseType)args["easetype"];
		}
		tween.m_OnComplete = args["oncomplete"] as string;
		tween.m_CompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
		return tween;
	}

	void Fade(float from, float to)
	{
		m_Fade = true;
		m_FromAlpha = from;
		m_ToAlpha = to;
	}

	static float Alpha(GameObject target)
	{
		KitElement[] elements = target.GetComponentsInChildren<KitElement>();
		return elements.Length > 0 ? elements[0].Color.a : 1f;
	}

	static void SetAlpha(GameObject target, float alpha)
	{
		foreach (KitElement element in target.GetComponentsInChildren<KitElement>())
		{
			Color c = element.Color;
			c.a = alpha;
			element.SetColor(c);
		}
	}

	void Update()
	{
		m_Elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(m_Elapsed / m_Time);
		if (m_EaseType == EaseType.easeInSine)
		{
			t = 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
		}
		else if (m_EaseType == EaseType.easeOutSine)
		{
			t = Mathf.Sin(t * Mathf.PI * 0.5f);
		}

		// The amount is added along world axes; iTween's MoveBy defaults to local space.
		transform.position += m_Amount * t - m_Moved;
		m_Moved = m_Amount * t;
		if (m_Fade)
		{
			SetAlpha(gameObject, m_FromAlpha + (m_ToAlpha - m_FromAlpha) * t);
		}

		if (m_Elapsed >= m_Time)
		{
			Destroy(this);
			if (m_OnComplete != null)
			{
				m_CompleteTarget.SendMessage(m_OnComplete);
			}
		}
	}
}
