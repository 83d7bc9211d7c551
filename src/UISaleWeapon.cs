/*
 * Timed weapon panel: loads the gun's model under goModel from the same resource path and with the
 * same rotation and scale as the sale bases, shows its name, and shows either a store price from
 * IAP or the discounted diamond price. Purge destroys the model.
 */
using System;
using UnityEngine;
using IAP;

/// <summary>
/// 限时枪支
/// </summary>
public class UISaleWeapon : MonoBehaviour
{
    public GameObject goModel;
    public UILabel lbGunName;
    public UILabel lbGunPrice;
    public UISprite sprite;

    private GameObject goGun;

    public void Draw(string gunID, bool useIAP = false)
    {
        // An empty id returns at once and leaves the labels unchanged.
        if (string.IsNullOrEmpty(gunID))
            return;

		GunModel gun = ItemsDataBase.Instance.GetGunByID(gunID);
        this.lbGunName.text = gun.LocalizedName;

		// 复制
		GameObject resGun = Resources.Load<GameObject>(string.Format("Weapons/_Models/{0}", gunID));
        goGun = resGun != null ? GameObjectUtils.Instantiate(resGun) as GameObject : null;
		// 初始化模型的大小、方向
		if (goGun)
        {
            goGun.transform.parent = this.goModel.transform;
            goGun.transform.Rotate(0f, -90f, 0f);
            goGun.transform.localScale = Vector3.one * gun.Scale;
            goGun.transform.localPosition = Vector3.zero;
            vp_Layer.Set(goGun, UIMapState.UIModelLayer);
        }

        //将lbGunPrice修改為從IAP獲取
        if (useIAP)
        {
            string CName = gun.CName;
            // CName must match an IAPSKU member name exactly; if it doesn't, an error is logged
            // and the price label keeps its earlier text.
            if (Enum.IsDefined(typeof(IAPSKU), CName))
            {
                lbGunPrice.text = IAPInitialize.GetIAPInfo((IAPSKU)(Enum.Parse(typeof(IAPSKU), CName))).Details.Price;
            }
            else
            {
                DEBUG.LogError(string.Format("Undefine IAPSKU:{0}", CName));
            }
        }
        else
        {
            lbGunPrice.text = gun.DiscountDiamondPrice.ToString();
        }
       
        // The sprite is shown only beside the diamond price and hidden when the IAP price is
        // shown.
        this.sprite.enabled = !useIAP;
    }
    public void Purge()
    {
        Destroy(goGun);
    }
}
