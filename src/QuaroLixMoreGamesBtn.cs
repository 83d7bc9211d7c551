/*
 * Activates the moreGames object on load and forwards clicks to Tools.MoreGames.
 */
using UnityEngine;

public class QuaroLixMoreGamesBtn : MonoBehaviour
{
    public Transform moreGames;

    void Awake()
    {
        moreGames.gameObject.SetActive(true);
    }

    public void OnClick()
    {
        com.belranex.egame.Tools.MoreGames();
    }
}
