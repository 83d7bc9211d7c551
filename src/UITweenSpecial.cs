/*
 * Collects child UIDOTweener components of group 0, resets them and plays them together, handing
 * the finish callback only to the tween that ends last. Initialize must run before Play, and it
 * returns that longest delay-plus-duration.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class UITweenSpecial : MonoBehaviour
{
	const float DefaultDuration = 0.25f;

	List<UIDOTweener> allTweeners;
	float MaxDuration;
	int maxIdx;

	public float Initialize() {
		MaxDuration = 0;
		allTweeners = new List<UIDOTweener>();
		UIDOTweener[] childTweeners = this.gameObject.GetComponentsInChildren<UIDOTweener>();
        for (int i =0;i< childTweeners.Length; i++)
        {
            UIDOTweener tweener = childTweeners[i];
            // Only group-0 tweeners are collected; others are left untouched.
            if (tweener.group == 0)
            {
                tweener.ResetToClear();
                // A duration of zero or less is replaced by 0.25 seconds.
                if (tweener.duration <= 0)
                    tweener.duration = DefaultDuration;
                allTweeners.Add(tweener);
            }
        }

		for (int i = 0; i < allTweeners.Count; i++) {
            // Example: (delay 0, duration 0.25) and (0.1, 0.3) give 0.25 and 0.4, so maxIdx
            // becomes 1; on a tie the earlier tweener keeps it because the test is strictly
            // greater.
            float duration = allTweeners[i].delay + allTweeners[i].duration;
			if (duration > MaxDuration) {
				MaxDuration = duration;
				maxIdx = i;
			}
		}

		return MaxDuration;
	}

	public void Play(bool forward, TweenCallback onFinished) {
        // With no tweeners the callback fires at once, and the loop below does not run.
        if (allTweeners.Count ==0)
        {
            onFinished();
        }

		for (int i=0; i<allTweeners.Count; i++) {
			allTweeners[i].Play(forward, i == maxIdx ? onFinished : null);
		}
	}
}
