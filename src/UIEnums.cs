/// <summary>
/// A screen's layer, read from its FSM's int "UIType": a Minor pauses the Major below it, a Popup
/// the Minor (or the Major).
/// </summary>
public enum UIType
{
    Major = 0,
    Minor = 1,
    Popup = 2
}

/// <summary>
/// The states a screen passes through; each is sent as the FSM event "UI/{name}".
/// </summary>
public enum UIState
{
    START,
    STOP,
    AWAKE,
    SLEEP,
    SHOW,
    HIDE
}

/// <summary>
/// How a screen is shown and hidden, read from its FSM's int "TweenType".
/// </summary>
public enum TweenType
{
    Special = 0,
    Alpha = 1,
    Scale = 2
}

/// <summary>
/// The player's answer to a popup, read from the popup FSM's int storeResult.
/// </summary>
public enum UIPopupResult
{
    OK = 0,
    Cancel = 1,
    Done = 2
}
