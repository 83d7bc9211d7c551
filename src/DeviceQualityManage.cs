/*
 * Maps quality values 0, 1 and 2 onto Unity's quality levels of the same index, leaving any other
 * value unchanged, and always sets the target frame rate to 60.
 */
using UnityEngine;

public class DeviceQualityManage {

    public static void SetQualityLevel(int quality)
    {

        switch (quality)
        {
            case 0:
                QualitySettings.SetQualityLevel(0);
                break;
            case 1:
                QualitySettings.SetQualityLevel(1);
                break;
            case 2:
                QualitySettings.SetQualityLevel(2);
                break;

        }
        // Applied for every input, including values the switch ignores.
        SetFrameRate(60);

    }


    public static void SetFrameRate(int rate)
    {
        Application.targetFrameRate = rate;

    }
}
