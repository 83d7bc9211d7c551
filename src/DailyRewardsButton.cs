/*
 * Updates the daily rewards entry button each frame from DailyRewards.RemainTime. It shows a
 * countdown while waiting, and a localized label plus a shaking caution marker when a claim is
 * open. Without network time it shows a no-internet text and hides the marker.
 */
using DG.Tweening;
using UnityEngine;

public class DailyRewardsButton : MonoBehaviour
{
    public UILabel lbRemainTime;
    public Transform tfCaution;

    Tween tween;

    void Awake()
    {
        if (tfCaution)
        {
            // OnComplete restarts the tween, which repeats the delay, so it loops through a 1 s
            // wait and a 1 s shake; it is created paused so that Update decides when it runs.
            tween = tfCaution
                .DOShakeScale(1f, Vector3.one * .25f, 10, 90)
                .SetDelay(1f)
                .OnComplete(() => { tween.Restart(); })
                .Pause<Tweener>();
        }
    }

    public bool AutoShow()
    {
        // True when a claim is open and no guide is running.
        return DailyRewards.IsNewDay && !GameManager.IsGuiding;
    }

    void Update()
    {
        if (NetworkTime.UtcNow.HasValue)
        {
            var remainTime = DailyRewards.RemainTime;
            // Network time is known here, so an empty string can only mean a new day has started
            // and a claim is open.
            var canClaim = string.IsNullOrEmpty(remainTime);

            if (lbRemainTime)
            {
                lbRemainTime.text = canClaim ? Localization.Get("lb-DailyRewards") : remainTime;
            }

            if (tween != null)
            {
                if (tfCaution)
                {
                    tfCaution.gameObject.SetActive(canClaim);
                }

                if (canClaim && !tween.IsPlaying())
                {
                    tween.Restart();
                }

                if (!canClaim && tween.IsPlaying())
                {
                    tween.Pause();
                }
            }
        }
        else
        {
            if (lbRemainTime)
            {
                lbRemainTime.text = Localization.Get("msg-no-internet-time");
            }
            if (tfCaution)
            {
                tfCaution.gameObject.SetActive(false);
            }
        }
    }
}
