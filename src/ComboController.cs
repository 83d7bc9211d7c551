/*
 * Hides the combo sprite at start by disabling its TweenAlpha and setting its alpha to 0.
 */
using UnityEngine;

public class ComboController : MonoBehaviour {
    TweenAlpha tween;
    UISprite sprite;

	// Use this for initialization
	void Awake () {
        tween = GetComponent<TweenAlpha>();
        sprite = GetComponent<UISprite>();
	}
	
	void Start () {
        tween.enabled = false;
        sprite.alpha = 0;
	}
}
