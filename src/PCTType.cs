/// <summary>
/// What a PCT timer does after it fires: Idle stops until started again, Loop starts over, Once
/// closes for good.
/// </summary>
public enum PCTType
{
    Idle = 0,
    Loop,
    Once
}
