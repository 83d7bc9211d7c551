/*
 * Standalone 3D view driven by GameManager.View3DMsg: shows or hides the cancel button from
 * HasCancel, draws the gun and/or ally, then clears the message so it is used once. Returns false
 * when no message is waiting.
 */
using UnityEngine;

/// <summary>
/// 独立3D界面
/// </summary>
public class UIView3D : AbstractUISaleGunAndAlly
{

    public UIRect btnCancel;

    public override bool Draw()
    {
        GameManager.View3DMessage vdm = GameManager.View3DMsg;
        if (vdm != null)
        {
            this.saleTitle.text = string.Empty;
            this.btnCancel._TweenAlpha(vdm.HasCancel, 0.25f);

            if (!string.IsNullOrEmpty(vdm.GunID))
            {
                // If both ids are set, the gun draws first and the base then rejects DrawAlly
                // because its item slot is already filled.
                DrawGun(vdm.GunID);
            }

            if (!string.IsNullOrEmpty(vdm.AllyID))
            {
                DrawAlly(vdm.AllyID);
            }
            
            //清理
            GameManager.View3DMsg = null;
            return true;
        }
        return false;
    }
}
