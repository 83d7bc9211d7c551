/// <summary>
/// Small shared helpers.
/// </summary>
public static class MiscUtils
{
    /// <summary>
    /// One shared System.Random, apart from UnityEngine.Random.
    /// </summary>
    public static readonly System.Random SysRandom = new System.Random();
}
