// Stand-in of the leaderboard service (SocialPlatformsManager, Google Play Games / Game Center): scores sent are printed.
using UnityEngine;

public class SocialPlatformsManager
{
    public static SocialPlatformsManager instance = new SocialPlatformsManager();

    public void SendHighscore(int score)
    {
        Debug.Log("Leaderboard: highscore " + score);
    }

    public void SendBestKill(int kills)
    {
        Debug.Log("Leaderboard: best kill " + kills);
    }

    public void SendShipDestroyed(int ships)
    {
        Debug.Log("Leaderboard: ships destroyed " + ships);
    }

    public void SendSurvivalTime(int seconds)
    {
        Debug.Log("Leaderboard: survival time " + seconds);
    }
}
