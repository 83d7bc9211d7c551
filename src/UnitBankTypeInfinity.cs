/*
 * Unit bank type whose Infinity flag makes TryDeduct remove nothing.
 */
using UnityEngine;


public class UnitBankTypeInfinity : vp_UnitBankType
{
    [SerializeField]
    public bool Infinity;
}
