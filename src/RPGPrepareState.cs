/*
 * Binds the gun prepare state to the RPG weapon slot.
 */
using DG.Tweening;
using UnityEngine;

public class RPGPrepareState : AbstractGunPrepareState
{
    protected override ItemTypes type
    {
        get { return ItemTypes.RPG; }
    }
}
