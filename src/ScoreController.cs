/*
 * Shows a running score on a sprite and its first child's label. Start shows them only in fruit or
 * infinity mode and otherwise hides them.
 */
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    public static ScoreController Instance { get; private set; }

    private UISprite sprite;
    private UILabel label;
    private int totalScore;

	void Awake ()
    {
        Instance = this;

        sprite = GetComponent<UISprite>();
        label = transform.GetChild(0).GetComponent<UILabel>();
	}

    void Start()
    {
        if (GameController.Instance.IsFruitMode || GameController.Instance.IsInfinityMode)
        {
            sprite.enabled = true;
            label.enabled = true;
            label.text = "0";
        }
        else
        {
            sprite.enabled = false;
            label.enabled = false;
        }
    }

    public int TotalScore
    {
        get
        {
            return totalScore;
        }
        set
        {
            // The score is stored even when the label is still null, for example if it is set
            // before Awake.
            totalScore = value;
            if (label != null)
                label.text = totalScore.ToString();
        }
    }
}
