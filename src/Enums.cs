public enum UICanvasType
{
    First,
    Main,
    Skin,
    Congrats,
    Game,
    Loading,
    Screenshot
}

public enum UIScreenType
{
    First,
    Main,
    Congrats,
    Game,
    Loading
}

public enum NotifierType
{
    Message,
    Warning,
    Danger
}

/// <summary>
/// Only Condition is checked by the code; Basic and Shareable keep the other items out of the
/// condition checks.
/// </summary>
public enum SkinType
{
    Basic,
    Condition,
    Shareable
}

public enum SkinCondition
{
    Kill,
    Score,
    Survive,
    TotalKill,
    DailyPlay,
    ComeBackTomorrow,
    DestroyShip,
    WatchAd
}

public enum SkinPlatform
{
    Facebook,
    Twitter,
    Youtube,
    Instagram
}
