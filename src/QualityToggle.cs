/*
 * Marks the toggle that matches the saved quality level. A click that would change the level asks
 * the player to confirm, then stores the new level and quits the application.
 */
using UnityEngine;

public class QualityToggle : MonoBehaviour
{
	public int quality;

	void Awake()
	{
		GetComponent<UIToggle>().value	= GameManager.Quality == quality;
	}
	
	void OnClick()
	{
		if(GameManager.Quality != quality) {
			UIPopup.ShowMessage("msg-android-set-quality-restart-game", (res) => {
				GameManager.Quality = quality;
				Application.Quit();	// 画面质量的变更必须退出，才能生效 
			}, "lb-quit-game");
		}
	}
}
