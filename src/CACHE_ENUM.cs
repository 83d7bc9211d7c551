/// <summary>
/// The flags CACHE keeps.
/// </summary>
public enum CACHE_ENUM
{
    StartupSale,
    CheckStoryChapter
}
