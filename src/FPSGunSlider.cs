/*
 * Sizes and fills an NGUI slider bar. SetSliderLength scales the background width between a fixed
 * minimum and the width read at initialization, while the value setters clamp their inputs to 0..1
 * for the main slider and a separate sub-slider. Init runs lazily whenever m_GameObject is null,
 * so SetSliderLength and SetActive also work when called before Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class FPSGunSlider : MonoBehaviour
{
	public GameObject m_GameObject { get; private set; }

	const int fixLenght = 32;	//最后伤害值前后的修正宽度（防止变得太丑）

	UISlider slider;
	public UISlider subSlider;

	int defaultLenght = 0;

	public UILabel label = null;

	void Awake()
	{
		if (m_GameObject == null)
			Init();
	}

	void Init()
	{
		slider = GetComponent<UISlider>();

		if (label == null)
			label = GetComponentInChildren<UILabel>();

		m_GameObject = gameObject;

		defaultLenght = slider.backgroundWidget.width;
	}

	/// <summary>
	/// 设置slider的长度
	/// </summary>
	/// <param name="targetLengthPencentage"></param>
	public void SetSliderLength(float targetLengthPencentage)
	{
		if (m_GameObject == null)
			Init();

		// Example: a default width of 232 and a target of 0.5 give round(0.5 * 200) = 100, plus 32
		// makes 132; a target of 0 still leaves a width of 32, and a target of 1 restores 232.
		int newLength = Mathf.RoundToInt(Mathf.Clamp01(targetLengthPencentage) * (defaultLenght - fixLenght));
		slider.backgroundWidget.width = newLength + fixLenght;
	}

	/// <summary>
	/// Sets the slider value from 0 to 1;
	/// </summary>
	/// <description>Call this method after UI started.</description>
	/// <param name="subSliderValuePencentage"></param>
	public void SetSubSliderValue(float subSliderValuePencentage)
	{
		subSlider.value = Mathf.Clamp01(subSliderValuePencentage);

	}

	public void SetSliderValue(float sliderValuePencentage)
	{
		slider.value = Mathf.Clamp01(sliderValuePencentage);
	}

	public void SetLabelText(string localizedText)
	{
		label.text = localizedText;
	}

	public void SetActive(bool isActive)
	{
		if (m_GameObject == null)
			Init();

		m_GameObject.SetActive(isActive);
	}
}
