using System;

/// <summary>
/// Called by NetworkTime.Run with the current UTC time, or null when no time is known.
/// </summary>
public delegate void NetworkTimeAction(DateTime? utcNow);
