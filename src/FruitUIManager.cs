/*
 * Drives the countdown display for the FruitTime level mode. Each frame it reads the remaining
 * duration and its fraction from FruitManager and writes them to a label and a progress bar. In
 * that mode Start hides the health UI; in any other mode the whole object deactivates itself, so
 * Update stops running.
 */
using UnityEngine;
using PathologicalGames;

public class FruitUIManager : MonoBehaviour {
    public static FruitUIManager Instance { get; private set; }
    public Transform LeftMiss { get; private set; }
    public Transform RightMiss { get; private set; }
    public GameObject HealthUI;
    public UIProgressBar TimeLeftProgressBar;
    public UILabel TimeLabel;

    void Awake() {
        Instance = this;
        LeftMiss = transform.FindChild("LeftMiss");
        RightMiss = transform.FindChild("RightMiss");
    }

    void Start() {
        if (GameController.Instance.CurrentPlayingMap.LevelMode == LevelMode.FruitTime) {
            HealthUI.SetActive(false);
        } else {
            gameObject.SetActive(false);
        }
    }

    void Update() {
        float seconds = FruitManager.Instance.DurationLeft;
        float percent = FruitManager.Instance.DurationLeftInPercent;
        // Rounding up means 0.2 seconds left still shows 0:01, and the label reads 0:00 only when
        // nothing remains.
        TimeLabel.text = ConvertToTimeLabel(Mathf.CeilToInt(seconds));
        TimeLeftProgressBar.value = percent;
    }

    string ConvertToTimeLabel(int seconds) {
        int minutes = seconds / 60;
        int remainder = seconds % 60;
        // For example, 125 seconds gives 2 minutes and 5, shown as 2:05.
        return string.Format("{0:D1}:{1:D2}", minutes, remainder);
    }
}
