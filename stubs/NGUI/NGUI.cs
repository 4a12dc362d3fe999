// Stand-in for the NGUI package: labels, sprites, the sound helper (printed: no sound device) and
// the position tween.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

public static class NGUITools
{
	public static void PlaySound(AudioClip clip, float volume)
	{
		Debug.Log("Sound: " + clip.name + " " + volume);
	}
}

// Moves its object's localPosition to a position over a duration.
public class TweenPosition : MonoBehaviour
{
	Vector3 From;
	Vector3 To;
	float Duration;
	float Elapsed;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition Tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		Tween.To = pos;
		Tween.Duration = duration;
		Tween.Play();
		return Tween;
	}

	public void Play()
	{
		this.From = this.transform.localPosition;
		this.Elapsed = 0;
	}

	void Update()
	{
		if (this.Elapsed >= this.Duration) return;
		this.Elapsed += Host.Step;
		float Part = Math.Min(1, this.Elapsed / this.Duration);
		this.transform.localPosition = new Vector3(this.From.x + (this.To.x - this.From.x) * Part, this.From.y + (this.To.y - this.From.y) * Part, this.From.z + (this.To.z - this.From.z) * Part);
	}
}
