/*
 * Returns a discount of 5 for any name passed in.
 */
using System;

using UnityEngine;

public class Discount : MonoBehaviour
{
    public static int Get(String cName)
    {
        return 5;
    }
}
