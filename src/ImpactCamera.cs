/*
 * Gives the camera a punch effect. Impact widens the orthographic size by strengthImpact, capped
 * at maxSize, then eases it back; at the same time it shakes the local position for both durations
 * combined. Every tween uses this component as its id and SetUpdate(true), so all of them ignore
 * Time.timeScale.
 */
using UnityEngine;
using DG.Tweening;

public class ImpactCamera : MonoBehaviour
{
    public float maxSize = 1.1f;
    public float strengthImpact = 0.05f;
    public float durationImpact = 0.2f;
    public float durationRestore = 0.1f;

    public float strength = 30.0f;
    public int vibrato = 100;

    public void Impact()
    {
        DoImpact();
    }

    void DoImpact()
    {
        float _size = Mathf.Min(camera.orthographicSize + strengthImpact, maxSize);

        DOTween.To(() => camera.orthographicSize, v => camera.orthographicSize = v, _size, durationImpact).SetEase(Ease.OutBack).SetLoops(1).SetId(this).SetUpdate(true).OnComplete(() =>         
        {
            // Restores to a fixed size of 1, not to the size before the impact.
            DOTween.To(() => camera.orthographicSize, v => camera.orthographicSize = v, 1, durationRestore).SetEase(Ease.InOutQuad).SetLoops(1).SetId(this).SetUpdate(true).Play();
        }).Play();

        DOTween.Shake(() => transform.localPosition, v => transform.localPosition = v, durationImpact + durationRestore, strength, vibrato).SetId(this).SetUpdate(true).Play();
    }
}
