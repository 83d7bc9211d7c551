/*
 * Shows a splash image for a few seconds while scene index 1 loads additively in the background.
 * Activation of that scene is held back until loading reaches 0.9 and is then allowed before the
 * splash destroys itself. Static image references let the serializable Style apply itself without
 * a reference to the component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class SplashScreen : MonoBehaviour
{
    [Serializable]
    public class Style
    {
        public Sprite FgSprite;
        public Color BgColor = Color.black;

        #region
        /// <summary>
        /// Applies nothing when no sprite is assigned, leaving the black screen set by init.
        /// </summary>
        public void On()
        {
            if (FgSprite)
            {
                if (_bg)
                {
                    _bg.color = BgColor;
                }

                if (_fg)
                {
                    _fg.color = Color.white;
                    _fg.sprite = FgSprite;
                    _fg.SetNativeSize();
                }
            }
        }
        #endregion
    }

    public Image bg;

    public Image fg;

    public Style Default;

    public Style CTCC;

    public Style MM;

    static Image _bg;

    static Image _fg;

    AsyncOperation op;

    int duration = 3;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        _bg = bg;
        _fg = fg;

        init();
    }

    void init()
    {
        if (_bg)
        {
            _bg.color = Color.black;
        }

        if (_fg)
        {
            _fg.color = Color.black;
            _fg.sprite = null;
        }

        CTCC.On();
    }

    IEnumerator Start()
    {
        #region Splash Duration, unitl Application.loadLevel
        // With duration 3 this logs 3, 2 and 1, starts Load during the last second, and waits one
        // second each time. With no sprite the wait is skipped.
        if (_fg.sprite && duration > 0)
        {
            for (int i = 0; i < duration; i++)
            {
                DEBUG.Log(string.Format("Splash: {0}", (duration - i)));

                if (i == (duration - 1))
                {
                    StartCoroutine(Load());
                }

                yield return new WaitForSeconds(1);
            }
        }
        #endregion

        if (op == null)
        {
            StartCoroutine(Load());
        }

        DEBUG.Log(string.Format("Splash: {0}", 0));

        // Loading pauses at 0.9 while scene activation is disabled, so this waits for the load to
        // finish without switching scenes.
        while (op == null || op.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        op.allowSceneActivation = true;

        Destroy(gameObject);
    }

    IEnumerator Load()
    {
        yield return new WaitForEndOfFrame();

        op = Application.LoadLevelAdditiveAsync(1);

        op.allowSceneActivation = false;
    }
}
