/*
 * Modal view that shows the word of the day with a tag inserted next to one letter, then moves
 * that tag back and forth while the view's animation plays. It closes itself once the longest clip
 * has had time to finish. ViewInitialize must receive an int letter index before ViewAppear starts
 * the coroutine.
 */
using UnityEngine;
using System;
using Fibers;
using System.Collections;

public class HUDDailyLetter : View
{
	int letterIndex = 0;
	public Animation powerupAnim;
	public UILabel worldLabel;

	void ViewInitialize(object param)
	{
		letterIndex = (int)param;
		string s = Director.DailyChallengeManager.WordOfTheDay;
		s = s.Insert(letterIndex + 1, "[000000]");
		worldLabel.text = s;
	}


	void ViewAppear()
	{
		new Fiber(AnimateCr());
	}

	IEnumerator AnimateCr()
	{
		float length = 0f;
		// The run time is the length of the longest clip, so shorter clips are not cut off.
		foreach (AnimationState clip in powerupAnim)
        {
			length = Mathf.Max(clip.length, length);
        }
		float timeToStop = Time.timeSinceLevelLoad + length;
		powerupAnim.Play(); // Play a Clip
		while(Time.timeSinceLevelLoad < timeToStop)
		{
			string s;
			s = Director.DailyChallengeManager.WordOfTheDay;
			// The tag alternates between after and before the chosen letter, so only that letter
			// changes look. For index 2 in "ABCDE" the text is "ABC[tag]DE" for 0.2 s, then
			// "AB[tag]CDE" for 0.1 s.
			s = s.Insert(letterIndex + 1, "[000000]");
			worldLabel.text = s.ToUpper();
			yield return new Fiber.Wait(0.2f);
			s = Director.DailyChallengeManager.WordOfTheDay;
			s = s.Insert(letterIndex, "[000000]");
			worldLabel.text = s.ToUpper();
			yield return new Fiber.Wait(0.1f);
		}

		EndModal(0);
	}
}
