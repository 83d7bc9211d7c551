using System;

/// <summary>
/// Build targets, as flags: Platforms matches a listed value that shares any flag with the build.
/// </summary>
[Flags]
public enum Platform
{
    Android = 1,
    TripleMix = 2
}
