/// <summary>
/// The SIM card's carrier, as the Java side's IMSIValue() returns it (0 when unknown).
/// </summary>
public enum Operator
{
    NONE = 0,
    CMCC = 1,
    CUCC = 2,
    CTCC = 3
}
