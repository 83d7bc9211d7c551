/*
 * Shows a guide finger toward fruit or infinity mode when the chapter slider lands on a chapter
 * past the unlocked one. It also shows a localized unlock-condition message when a still-locked
 * mode toggle is turned on. It subscribes to the slider's ShowItems callback for its own lifetime.
 */
using UnityEngine;

public class UIChapterShow : MonoBehaviour {	

	public ItemsSlider chapterSlider;
	public GuideFinger gfFruit;
	public GuideFinger gfInfinity;
	
	private int chapter;

	void Awake()
	{
		chapterSlider.ShowItems += OnShow;
	}

	void OnDestroy()
	{
		chapterSlider.ShowItems -= OnShow; 
	}
	
		
	public void OnShow(int index)
	{
		hide();
		// Slider indices start at 0 and chapters at 1, so index 1 becomes chapter 2, which can
		// reveal the fruit finger.
		chapter	= index + 1;
		show();
	}

	void show()
	{
		if(chapter > GameManager.ChapterUnlocked) {
			switch(chapter) {
				case 2: if(GameManager.FruitModeUnlocked) gfFruit.Show(); break;
				case 3: if(GameManager.InfinityModeUnlocked) gfInfinity.Show(); break;
			}
		}
	}

	void hide()
	{
		gfFruit.Hide();
		gfInfinity.Hide();
	}

	public void OnToggleStory()
	{
		// Turning the story toggle off hides both fingers; turning it on shows them again for the
		// current chapter.
		if(UIToggle.current.value)
			show();
		else
			hide();
	}
	
	public void OnToogleFruit()
	{
		if(UIToggle.current.value && !GameManager.FruitModeUnlocked)
			UIPopup.ShowMessage(Localization.Format("lb-special-condition", Localization.Get("lb-Fruit"), 1));
	}
	
	public void OnToogleInfinity()
	{
		if(UIToggle.current.value && !GameManager.InfinityModeUnlocked)
			UIPopup.ShowMessage(Localization.Format("lb-special-condition", Localization.Get("lb-Infinity"), 2));
	}
}
