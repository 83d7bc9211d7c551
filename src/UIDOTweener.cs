using UnityEngine;
using System;
using System.Collections.Generic;

using DG.Tweening;

public abstract class UIDOTweener : MonoBehaviour
{
    public int group;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    public float duration = -1f;
    public float delay = 0;

    protected DG.Tweening.Tweener tweener;

    enum Status
    {
        Null,
        Begin,
        Forward,
        Pause,
        Resume,
        Backward,
        End,
    }
    Status _status;
    Status status
    {
        get { return _status; }
        set
        {
            _status = value;
            Log(string.Format("[UIDOT] [{0}] status: {1}", name, value));
        }
    }

    List<TweenCallback> onForwarded = new List<TweenCallback>();
    List<TweenCallback> onBackwarded = new List<TweenCallback>();

    protected abstract void CorrectToFrom();
    protected abstract void CorrectToTo();
    protected abstract void InitTweener();

    void Log(string msg)
    {
#if DEBUG
        Debug.Log(msg);
#endif
    }

    public void ResetToClear()
    {
        ClearTweener();
        status = Status.Null;
        onForwarded = new List<TweenCallback>();
        onBackwarded = new List<TweenCallback>();
    }

    void ClearTweener()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }

    void SetTweener()
    {
        ClearTweener();

        InitTweener();

        tweener.SetDelay(delay);
        tweener.SetEase(animationCurve);
        tweener.SetLoops(2, LoopType.Yoyo);
        tweener.SetUpdate(true);
        tweener.OnStepComplete(onStepComplete);
    }

    public void Play(bool forward, TweenCallback onFinished = null)
    {
        Log(string.Format("[UIDOT] [{0}] status: {1} forward: {2}", name, status, forward));

        if (tweener != null && tweener.IsPlaying())
        {
            tweener.Kill();
        }
        if (forward)
        {
            onForwarded.Add(onFinished);
            status = Status.Begin;
            SetTweener();
            status = Status.Forward;
            tweener.Play();
        }
        else
        {
            onBackwarded.Add(onFinished);
            status = Status.Resume;
            SetTweener();
            tweener.Goto(duration);
            DOTween.To(
                () => 0,
                (x) => { },
                1,
                tweener.Delay()
            )
            .OnComplete(() =>
            {
                status = Status.Backward;
                tweener.Play();
            });
        }
    }

    void onStepComplete()
    {
        Log(string.Format("[UIDOT] [{0}] status: {1}", name, status));

        if (status == Status.Forward)
        {
            tweener.Kill();
            invoke(onForwarded);
            CorrectToTo();
            status = Status.Pause;
        }
        else if (status == Status.Backward)
        {
            tweener.Kill();
            invoke(onBackwarded);
            CorrectToFrom();
            status = Status.End;
        }
    }

    void invoke(List<TweenCallback> actions)
    {
        Log(string.Format("[UIDOT] [{0}] actions: {1}", name, actions.Count));

        foreach (var action in actions)
        {
            try
            {
                if (action != null) action();
            }
            catch (Exception e)
            {
                DEBUG.LogError(e.ToString());
            }
        }
        actions.Clear();
    }
}
