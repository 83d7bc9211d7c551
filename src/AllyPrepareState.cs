/*
 * Shows the 3D model of the ally equipped in one preparation slot, parented under the state's
 * owner. The slot number index is 1-based and picks an entry of the equipped-ally list, where an
 * empty slot holds null and leaves no model. The prefab is switched off while it is cloned, and
 * switched back on afterwards.
 */
using DG.Tweening;
using UnityEngine;

public class AllyPrepareState : AbstractNotGunPrepareState
{
    protected override ItemTypes type
    {
        get { return ItemTypes.Ally; }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        
        var equipedAllies = ItemsDataBase.Instance.GetEquipedAllies();
        // Slot 1 reads element 0 of the equipped list, and slot 2 reads element 1.
        var ally = equipedAllies[(index - 1)];
        if (ally != null)
        {
            // The ally ID is left-padded with '0' to two characters to form the prefab name.
            var prefab = Resources.Load<GameObject>(string.Format("Prefabs/ui_ally{0}", ally.ID.PadLeft(2, '0')));
            // While the prefab is off, its clone also starts inactive, and it is only activated
            // after it is parented, turned, scaled and placed.
            if (prefab) prefab.SetActive(false);
            Model = prefab ? GameObjectUtils.Instantiate(prefab) : null;
            
            if (Model)
            {
                Model.transform.parent = Owner.transform;
                // Slot 1 turns to 160 degrees and sits on the left; any other slot turns to -160
                // degrees and sits on the right.
                Model.transform.localRotation = Quaternion.Euler(new Vector3(0, index == 1 ? 160 : -160, 0));
                Model.transform.localScale = new Vector3(96, 96, 96);
                Model.transform.localPosition = index == 1? new Vector3(-170, 0, -10): new Vector3(39, 0, -10);
                Model.SetActive(true);
                // Puts the clone on the same UI model layer used by the store previews.
                vp_Layer.Set(Model, UIMapState.UIModelLayer, true);
            }
            if (prefab) prefab.SetActive(true);
            
        }
    }
}
