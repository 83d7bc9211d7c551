/// <summary>
/// Purchase error codes on Android that are not reported to the player.
/// </summary>
public static class AndroidErrorCode
{
    /// <summary>
    /// A purchase was asked while the carrier was still paying the last one.
    /// </summary>
    public const int Purchasing = -206;
}
