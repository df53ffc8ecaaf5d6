// Stand-in for NGUI 2.x (SpriteAnimation, customised fork): steps the UISprite on its object through the frame names once, in game time.
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
	public string[] frames = new string[0];
	public float framesPerSecond = 30f;

	float mTime;

	public bool IsPlaying { get; private set; }

	public void Play ()
	{
		mTime = 0f;
		IsPlaying = true;
		ShowFrame(0);
	}

	void Update ()
	{
		if (!IsPlaying) return;
		mTime += Time.deltaTime;
		int frame = (int)(mTime * framesPerSecond);
		if (frame >= frames.Length) IsPlaying = false;
		else ShowFrame(frame);
	}

	void ShowFrame (int frame)
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null && frame < frames.Length) sprite.spriteName = frames[frame];
	}
}
