/*
 * Shows a child sprite only when the localization language is Chinese, and opens or closes a
 * second child as a popup. The static Instance lets ChangeAboutBtn re-check the language after a
 * switch.
 */
using System;
using UnityEngine;

public class AboutButtonController : MonoBehaviour
{
    Transform sprite;
    Transform popup;

    public static AboutButtonController Instance { get; private set; }

    void Start()
    {
        Instance = this;
        // Child order matters here: the first child is the sprite and the second is the popup.
        sprite = transform.GetChild(0);
        popup = transform.GetChild(1);
        SetAboutBtn("Chinese".Equals(Localization.language));
    }

    void SetAboutBtn(bool isDisplay)
    {
        sprite.gameObject.SetActive(isDisplay);
    }

    public void OnAboutClick()
    {
        popup.gameObject.SetActive(true);
    }

    public void OnCloseClick()
    {
        popup.gameObject.SetActive(false);
    }

    public static void ChangeAboutBtn()
    {
        if (Instance)
            Instance.SetAboutBtn("Chinese".Equals(Localization.language));
    }
}
