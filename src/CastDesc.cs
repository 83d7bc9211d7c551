/// <summary>
/// Describes one cast for HitDetection; it keeps a single instance and no caller sets any part of
/// it.
/// </summary>
public class CastDesc
{
}
