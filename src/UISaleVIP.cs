/*
 * VIP panel that only sets its localized title; Purge does nothing.
 */
using UnityEngine;

/// <summary>
/// Sales VIP界面
/// </summary>
public class UISaleVIP : MonoBehaviour
{
	public UILabel saleTitle;

	public bool Draw()
    {
		this.saleTitle.text = Localization.Get("title-Sale-VIP");
		return true;
    }
    public void Purge()
    {

    }

}
