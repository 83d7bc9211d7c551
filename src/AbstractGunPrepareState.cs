/*
 * Prepare-screen FSM action that shows the equipped gun for one weapon slot when the state is
 * entered. It spawns the gun's model under the owner, fills the name and level labels or blanks
 * them for an empty slot, and shows the trial marker only when the current trial type matches this
 * slot.
 */
using UnityEngine;

public abstract class AbstractGunPrepareState : AbstractPrepareState
{
    public GameObject TrialSprite;
    
    public UILabel lblLevel;
    
    public override void OnEnter ()
    {
        base.OnEnter();

        var equipedGuns = ItemsDataBase.Instance.GetEquipedGuns();
        // The equipped-gun array is indexed by the numeric value of the subclass's item type, so
        // each ItemTypes value used here must match its slot position.
        var gun = equipedGuns[(int)type];
        if (gun != null)
        {
            var prefab = Resources.Load<GameObject>(string.Format("Weapons/_Models/{0}", gun.ID));
            // Model stays null when no prefab exists for the gun ID, and the transform setup below
            // is skipped.
            Model = prefab ? GameObjectUtils.Instantiate(prefab) : null;
            
            if (Model)
            {
                Model.transform.parent = Owner.transform;
                Model.transform.localRotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
                Model.transform.localScale = Vector3.one * (float)gun.Scale;
                Model.transform.localPosition = Vector3.zero;
                vp_Layer.Set(Model, UIMapState.UIModelLayer, true);
            }
            
            lblName.text = gun.LocalizedName;
            lblLevel.text = Localization.Format( "lb-Lv", gun.CurrentLevel );
        }
        else
        {
            lblName.text = string.Empty;
            lblLevel.text = string.Empty;
        }
        TrialSprite.SetActive( GameManager.TrialType == type );
    }
}
