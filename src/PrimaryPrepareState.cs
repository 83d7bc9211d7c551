/*
 * Binds the gun prepare state to the primary weapon slot.
 */
using DG.Tweening;
using UnityEngine;

public class PrimaryPrepareState : AbstractGunPrepareState
{
    protected override ItemTypes type
    {
        get { return ItemTypes.PrimaryWeapon; }
    }
}
