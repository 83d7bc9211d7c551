/*
 * Binds the gun prepare state to the secondary weapon slot.
 */
using DG.Tweening;
using UnityEngine;

public class SecondaryPrepareState : AbstractGunPrepareState
{
    protected override ItemTypes type
    {
        get { return ItemTypes.SecondaryWeapon; }
    }
}
