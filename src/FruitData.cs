/*
 * One row of fruit-spawn data plus values derived from it. TimeRate is PositionY as a fraction of
 * Height, WaveDuration is Height times Difficulty, and GetPoints and GetCoins grow linearly with
 * GradeID.
 */
using UnityEngine;

public class FruitData {
    public int GradeID { get; set; }
    public int SegmentID { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public int Type { get; set; } 
    public int PositionX { get; set; }
    public int PositionY { get; set; }
    public float Difficulty { get; set; }
    public float TimeRate { 
        // Float division: for example, 30/120 gives 0.25. A Height of 0 gives NaN or infinity
        // rather than an exception.
        get { return ((float)PositionY / (float)Height); }
    }

    public float WaveDuration {
        get { return (Height * Difficulty); }
    }

    public int Point { get; set; }
    public int PointIncrement { get; set; }

    public int Coin { get; set; }
    public int CoinIncrement { get; set; }

    public int GetPoints {
        get
        {
            // Grade 1 gets the base value. For example, with Point 10 and increment 5, grade 3
            // gives 10 + 2*5 = 20.
            return Point + (GradeID - 1) * PointIncrement;
        }
    }

    public int GetCoins {
        get
        {
            // Same linear rule as GetPoints, applied to Coin and CoinIncrement.
            return Coin + (GradeID - 1) * CoinIncrement;
        }
    }

    public float DiamondDrop { get; set; }
    public float GatlingDrop { get; set; }
    public float ReviveDrop { get; set; }
    public float HealthDrop { get; set; }
    public float DecelerateDrop { get; set; }
    public float EpinephrineDrop { get; set; }
    public float C4Drop { get; set; }
    public float InvincibleDrop { get; set; }

}
