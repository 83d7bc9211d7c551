/*
 * Shows the remaining fruit-mode time when a FruitManager exists at Start, otherwise the PlayMaker
 * global GAMING/Statistics/GamingTime, on a UILabel using format (one decimal by default).
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class GamingTimeUI : MonoBehaviour
{
    public string format = "{0:N1}";
    private bool fruitMode;

    private FsmFloat gameTime;

    private UILabel label;

    private void Start()
    {
        fruitMode = FruitManager.Instance != null;

        label = GetComponent<UILabel>();

        if (!fruitMode)
        {
            gameTime = FsmVariables.GlobalVariables.GetFsmFloat("GAMING/Statistics/GamingTime");
        }
    }

    private void Update()
    {
        // Refreshes the text only every fifth frame.
        if (Time.frameCount % 5 == 0)
        {
            label.text = string.Format(format, fruitMode ? FruitManager.Instance.DurationLeft : gameTime.Value);
        }
    }
}
