using System;
using System.IO;
using System.Linq;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the start's host, with PlayerPrefs in a file of its own, and runs typed commands,
/// returning what they printed.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "fleetbattle-" + Guid.NewGuid() + ".prefs");
    protected Host host;
    readonly TextWriter stdout = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected GameTest() { Console.SetOut(output); UnityEngine.PlayerPrefs.path = prefs; }

    /// <summary>Launches the game (again, for a second start on the same PlayerPrefs).</summary>
    protected string Start(int seed = 1)
    {
        output.GetStringBuilder().Clear();
        host = new Host(prefs, seed);
        return output.ToString();
    }

    /// <summary>A returning player (a best time saved) starts on the main canvas.</summary>
    protected string StartReturning(int seed = 1)
    {
        UnityEngine.PlayerPrefs.SetFloat(GameManager.prefsBestSessionTime, 40);
        return Start(seed);
    }

    /// <summary>A still bullet of the shooter on every ship of the target, which the next step fires.</summary>
    protected static void Hit(Fleet shooter, Fleet target)
    {
        foreach (var s in target.fh.shipsList.ToList())
            BulletSpace.instance.Shoot(s.transform.position, shooter.transform, shooter.fh, 0);
    }

    protected string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var c in commands) host.Run(c);
        return output.ToString();
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        File.Delete(prefs);
    }
}
