/*
 * Controls a coin and diamond buy-button pair with an "or" label. Hiding one button fades it out,
 * collapses its anchor to zero scale and hides the label, then updates the other button's anchors
 * so it lays itself out again. Reset restores both buttons and the label.
 */
using UnityEngine;

public class UIStoreCtrlButton : MonoBehaviour
{
	public UILabel lblOr;
	public UISprite btnBuyUseCoin;
	public Transform anchorCoin;
	public UISprite btnBuyUseDiamond;
	public Transform anchorDiamond;

	public void HideBuyUseCoin() {
		lblOr.enabled = false;
		btnBuyUseCoin.alpha = 0;
		// A zero-scale anchor hides the button's anchored content; the other button's anchors are
		// updated after this change so they use the new layout.
		anchorCoin.localScale = Vector3.zero;
		btnBuyUseDiamond.UpdateAnchors();
	}

	public void HideBuyUseDiamond() {
		lblOr.enabled = false;
		btnBuyUseDiamond.alpha = 0;
		anchorDiamond.localScale = Vector3.zero;
		btnBuyUseCoin.UpdateAnchors();
	}

	public void Reset() {
		// Unity also calls a MonoBehaviour's Reset when the component is reset in the editor; this
		// guard limits the restore to play mode.
		if (Application.isPlaying) {
			lblOr.enabled = true;
			btnBuyUseCoin.alpha = 1;
			anchorCoin.localScale = Vector3.one;
			btnBuyUseDiamond.UpdateAnchors();
			btnBuyUseDiamond.alpha = 1;
			anchorDiamond.localScale = Vector3.one;
			btnBuyUseCoin.UpdateAnchors();
		}
	}

}
