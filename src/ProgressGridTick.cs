using UnityEngine;

public class ProgressGridTick : MonoBehaviour
{
	/// <summary>
	/// 背景色是默认的白色，用看不见的方式隔开进度。
	/// </summary>
	public UISprite fillSprite;

    /// <summary>
    /// 显示为实心还是虚心。
    /// </summary>
	public bool value { set { fillSprite.enabled = value; } }
}
