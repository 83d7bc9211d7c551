/*
 * Applies the colour set in the inspector to the attached GUIText's material on Awake.
 */
using UnityEngine;
[RequireComponent(typeof(GUIText))]
public class GUIText_Color : MonoBehaviour
{
    public Color labelColor;

    void Awake()
    {
        this.guiText.material.color = labelColor;
    }

}
