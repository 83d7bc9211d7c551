/*
 * Binds an NGUI slider to NGUITouchLook.AimSensitivity: the slider is reloaded from the setting on
 * each enable, and every change writes back.
 */
using UnityEngine;
using com.lanbenex.ufps;

public class AimSensitivitySlider : MonoBehaviour
{
    public UISlider slider;

    private void Awake()
    {
        // Falls back to a UISlider on this same object.
        if (slider == null)
        {
            slider = GetComponent<UISlider>();
        }
        EventDelegate.Add(slider.onChange, onSliderChange);
    }

    private void OnEnable()
    {
        slider.value = NGUITouchLook.AimSensitivity;
    }

    private void onSliderChange()
    {
        NGUITouchLook.AimSensitivity = slider.value;
    }
}
