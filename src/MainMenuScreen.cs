/// <summary>
/// A main-menu screen kept as a singleton once Awake runs. Its StartGame hands off to the player
/// fleet's DelayRespawn with false.
/// </summary>
public class MainMenuScreen : UIScreen
{
    private static MainMenuScreen _instance;

    public static MainMenuScreen Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    public void StartGame()
    {
        PlayerFleet.Instance.DelayRespawn(false);
    }
}
