// Stand-in for DOTween Pro's DOTweenAnimation component (no DOTween here): builds its tween in Awake, plays it on Start if autoPlay.
using UnityEngine;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, Scale, Fade }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public float duration = 1f, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public string id = "";
        public bool autoPlay = true, autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Tween tween;

        // A subclass may set tween before calling this; otherwise it is built from animationType
        // (again on Start if the fields were only filled in after Awake).
        protected virtual void Awake() { Setup(); }

        void Setup()
        {
            if (tween == null) tween = CreateTween();
            if (tween == null) return;
            tween.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).Pause();
            tween.autoKill = autoKill;
            if (!string.IsNullOrEmpty(id)) tween.id = id;
            if (tween.target == null) tween.target = this;
        }

        Tween CreateTween()
        {
            switch (animationType)
            {
                case DOTweenAnimationType.Move: return transform.DOMove(endValueV3, duration);
                case DOTweenAnimationType.LocalMove: return transform.DOLocalMove(endValueV3, duration);
                case DOTweenAnimationType.Rotate: return transform.DORotate(endValueV3, duration);
                case DOTweenAnimationType.Scale: return transform.DOScale(endValueV3, duration);
                case DOTweenAnimationType.Fade:
                    Renderer r = GetComponent<Renderer>();
                    if (r == null) return null;
                    Material m = r.material;
                    return DOTween.ToAlpha(() => m.color, c => m.color = c, endValueFloat, duration);
            }
            return null;
        }

        void Start()
        {
            if (tween == null) Setup();
            if (autoPlay && tween != null) tween.Play();
        }

        void OnDestroy()
        {
            if (tween != null) tween.Kill();
        }
    }
}
