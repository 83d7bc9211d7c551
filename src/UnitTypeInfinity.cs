/*
 * Unit type whose InfinityUnits flag lets reloads skip removing inventory units.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UnitTypeInfinity : vp_UnitType
{
    [SerializeField]
    public bool InfinityUnits;
}
