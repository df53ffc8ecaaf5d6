/*
 * Plays a comic as a sequence of parts, each a list of story groups whose quads and labels fade in
 * one group after another. ComicView hides the parts on Awake, scales scaleRoot to fit narrow
 * screens, and on ViewInitialize starts a fiber that activates each part and waits on its
 * PlayStory. Every part but the last waits for done and then fades out. Dismiss makes the active
 * part jump to its end, and it ends the view through a vignette fade on the last part or after the
 * sequence finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fibers;

public class ComicStoryPart : MonoBehaviour
{
	private Fiber animating;
	
	private bool skipped = false;
	private bool done = false;
	
	public List<GameObject> stories;
	
	/// <summary>
	/// Zeroes only the alpha of every quad and label colour, so the fade-ins start from invisible
	/// with their tint kept.
	/// </summary>
	void OnEnable()
	{
		for (int i = 0; i < stories.Count; i++)
		{
			TextureQuad[] quads = stories[i].GetComponentsInChildren<TextureQuad>();
			foreach (TextureQuad quad in quads)
				quad.color = new Color (quad.color.r, quad.color.g, quad.color.b, 0);
			
			UILabel[] labels = stories[i].GetComponentsInChildren<UILabel>();
			foreach (UILabel label in labels)
			{
				label.effectColor = new Color (label.effectColor.r, label.effectColor.g, label.effectColor.b, 0);
				label.color = new Color (label.color.r, label.color.g, label.color.b, 0);
				label.strokeColor = new Color (label.strokeColor.r, label.strokeColor.g, label.strokeColor.b, 0);
				label.gradientColorEnd = new Color (label.gradientColorEnd.r, label.gradientColorEnd.g, label.gradientColorEnd.b, 0);
			}
		}
	}
	
	public IEnumerator PlayStory(bool animateOut)
	{
		// With animateOut, this waits for done, which only Skip (after the animation finished) or
		// SkipInstantly set, and then fades out. Without it, it returns once the fade-in fiber
		// terminates.
		animating = new Fiber (AnimateStory());
		if (animateOut)
		{
			while (!done)
				yield return null;
			yield return AnimateStoryOut();
		}
		else
		{
			while (!animating.IsTerminated)
				yield return null;
		}
	}
	
	/// <summary>
	/// A first call during the animation swaps in the fast version, and skipped stops later calls
	/// from restarting it. A call after the animation finishes marks done.
	/// </summary>
	public void Skip()
	{
		if (!animating.IsTerminated)
		{
			if (!skipped)
			{
				animating.Terminate();
				animating = new Fiber (AnimateStoryFast());
				skipped = true;
			}
		}
		else
		{
			done = true;
		}
	}
	
	/// <summary>
	/// Zeroes only quad colour and label main colour alpha, and it sets done even when the
	/// animation had already ended.
	/// </summary>
	public void SkipInstantly()
	{
		//Immediately stop the story animation
		if (!animating.IsTerminated)
		{
			animating.Terminate();
			for (int i = 0; i < stories.Count; i++)
			{
				TextureQuad[] quads = stories[i].GetComponentsInChildren<TextureQuad>();
				UILabel[] labels = stories[i].GetComponentsInChildren<UILabel>();
				System.Collections.IEnumerator[] innerEnums = new System.Collections.IEnumerator[quads.Length + labels.Length];
				
				for (int j = 0; j < quads.Length; j++)
				{
					 quads[j].color = new Color (quads[j].color.r, quads[j].color.g, quads[j].color.b, 0);
				}
				for (int j = 0; j < labels.Length; j++)
				{
					 labels[j].color = new Color (labels[j].color.r, labels[j].color.g, labels[j].color.b, 0);
				}
			}
		}
		done = true;
	}
	
	private IEnumerator AnimateStory()
	{
		for (int i = 0; i < stories.Count; i++)
		{
			TextureQuad[] quads = stories[i].GetComponentsInChildren<TextureQuad>();
			UILabel[] labels = stories[i].GetComponentsInChildren<UILabel>();
			System.Collections.IEnumerator[] innerEnums = new System.Collections.IEnumerator[quads.Length + labels.Length];
			
			for (int j = 0; j < quads.Length; j++)
			{
				// A group's quads and labels are combined with FiberHelper.Compound and fade 0→1
				// together, and a 0.5 s realtime pause follows before the next group.
				innerEnums[j] = FiberAnimations.FadeTextureQuad(quads[j], 0, 1f, AnimationCurve.EaseInOut(0, 0, 1f, 1), 0.2f);
			}
			for (int j = 0; j < labels.Length; j++)
			{
				innerEnums[quads.Length + j] = FiberAnimations.FadeUILabel(labels[j], 0, 1f, AnimationCurve.EaseInOut(0, 0, 1f, 1), 0.2f);
			}
			yield return FiberHelper.Compound(innerEnums);
			yield return Director.Instance.WaitRealtime(0.5f);
		}
		float up;
	}
	
	/// <summary>
	/// Fades only elements still below full alpha, starting from their current alpha. Each group
	/// with pending fades starts 0.05 s after the previous one, so the third such group starts at
	/// 0.1 s, and fully shown groups add no delay.
	/// </summary>
	private IEnumerator AnimateStoryFast()
	{
		List<IEnumerator> enums = new List<IEnumerator>();
		float delay = 0;
		for (int i = 0; i < stories.Count; i++)
		{
			List<IEnumerator> innerEnums = new List<IEnumerator>();
			TextureQuad[] quads = stories[i].GetComponentsInChildren<TextureQuad>();
			for (int j = 0; j < quads.Length; j++)
			{
				if (quads[j].color.a < 1)
					innerEnums.Add (FiberAnimations.FadeTextureQuad(quads[j], quads[j].color.a, 1f, AnimationCurve.EaseInOut(0, 0, 0.2f, 1), 0.5f));
			}
			UILabel[] labels = stories[i].GetComponentsInChildren<UILabel>();
			for (int j = 0; j < labels.Length; j++)
			{
				if (labels[j].color.a < 1)
					innerEnums.Add (FiberAnimations.FadeUILabel(labels[j], labels[j].color.a, 1f, AnimationCurve.EaseInOut(0, 0, 0.2f, 1), 0.5f));
			}
			
			if (innerEnums.Count > 0)
			{
				enums.Add (FiberHelper.Combine(Director.Instance.WaitRealtime(delay), FiberHelper.Compound(innerEnums.ToArray())));
				delay += 0.05f;
			}
		}
		yield return FiberHelper.Compound(enums.ToArray());
	}
	
	private IEnumerator AnimateStoryOut()
	{
		List<IEnumerator> enums = new List<IEnumerator>();
		for (int i = 0; i < stories.Count; i++)
		{
			TextureQuad[] quads = stories[i].GetComponentsInChildren<TextureQuad>();
			for (int j = 0; j < quads.Length; j++)
			{
				// Every element fades from 1 to 0 whatever its current alpha.
				enums.Add (FiberAnimations.FadeTextureQuad(quads[j], 1, 0, AnimationCurve.EaseInOut(0, 0, 1, 1), 0.5f));
			}
			UILabel[] labels = stories[i].GetComponentsInChildren<UILabel>();
			for (int j = 0; j < labels.Length; j++)
			{
				enums.Add (FiberAnimations.FadeUILabel(labels[j], 1, 0, AnimationCurve.EaseInOut(0, 0, 1, 1), 0.5f));
			}
		}
		
		yield return FiberHelper.Compound(enums.ToArray());
	}
}

public class ComicView : View
{
	private Fiber animating;
	private Fiber fadeIn;
	
	public List<ComicStoryPart> storyParts;
	
	/// <summary>
	/// Stays -1 until the sequence fiber reaches its first part.
	/// </summary>
	private int activePart = -1;
	
	public GameObject scaleRoot;
	
	protected override void Awake()
	{
		base.Awake();
		
		//Hide all story parts
		if (Application.isPlaying)
		{
			foreach (ComicStoryPart part in storyParts)
			{
				part.gameObject.SetActiveRecursively(false);
			}
		}
		
		FitViewToCurrentScreenSize();
	}
	
	private void FitViewToCurrentScreenSize()
	{
		if (!Application.isPlaying)
		{
			return;
		}
		
		float aspect = (float)Screen.width / Screen.height;
		
		// For a 1024x768 size on a 768x1024 screen, the aspect 0.75 is below 1.333, fitHeight is
		// 1365.3 and s is 0.5625. Screens as wide or wider keep scale 1.
		if (aspect < size.x / size.y)
		{
			float scaleFactor = Screen.width / size.x;
			
			float fitHeight = Screen.height / scaleFactor;
			
			float s = Mathf.Min(size.y / fitHeight, 1);
			
			scaleRoot.transform.localScale = new Vector3(s, s, 1);
		} else
		{
			scaleRoot.transform.localScale = Vector3.one;
		}
	}
	
	private void ViewInitialize(object p)
	{
		animating = new Fiber (AnimateStoryParts());
	}
	
	private IEnumerator AnimateStoryParts()
	{
		for (int i = 0; i < storyParts.Count; i++)
		{
			activePart = i;
			// The last part is not faded out, so it stays on screen until Dismiss ends the view.
			bool animateOut = (i < (storyParts.Count - 1));
			
			storyParts[activePart].gameObject.SetActiveRecursively(true);
			yield return storyParts[activePart].PlayStory(animateOut);
		}
	}
	
	private IEnumerator FadeAndEnd()
	{
		//Fade everything to black
		yield return Director.ViewManager.FadeInVignetteCr();
		yield return EndModalWait(0);
	}
	
	private void Dismiss (UIEvent e)
	{
		//Skip to end of story
		if (!animating.IsTerminated)
		{
			storyParts[activePart].SkipInstantly();
			
			// Only the last part ends the view here. Earlier parts just jump to done, so the
			// sequence moves on.
			if (activePart == (storyParts.Count - 1))
				FiberCtrl.Pool.Run(FadeAndEnd());
		}
		else
		{
			FiberCtrl.Pool.Run(FadeAndEnd());
		}
	}
}
