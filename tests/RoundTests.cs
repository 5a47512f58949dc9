/*
 * Plays rounds from the main menu and checks the fleet simulation: loading and spawn, joystick
 * steering and heading, shooting with cooldown and pending ships, AI sleep and fleet-on-fleet
 * kills, rank-one kill multipliers with queued messages, and the border warning and out-of-map
 * countdown. Hits are staged with Hit, which lays bullets on every target ship for the next step,
 * while Hunt steers at the nearest AI fleet in half-second steps. ToTheBorder sets a heading away
 * from the centre along x, and OutOfTheMap then keeps stepping frames on that heading, so they run
 * in that order.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    PlayerFleet Player { get { return PlayerFleet.Instance; } }
    /// <summary>
    /// A fleet's position is its formation holder's transform, reduced to 2D.
    /// </summary>
    static Vector2 Pos(Fleet f) { return f.fh.transform.position; }
    /// <summary>
    /// The nearest AI fleet by squared distance, worked out again on every read, so it can change
    /// between calls.
    /// </summary>
    AIFleet Nearest { get { return GameManager.instance.afs.fleets.OrderBy(f => (Pos(f) - Pos(Player)).sqrMagnitude).First(); } }
    /// <summary>
    /// Counts live bullets by their BulletIndicator children under BulletSpace.
    /// </summary>
    static int Bullets { get { return BulletSpace.instance.GetComponentsInChildren<BulletIndicator>().Length; } }

    string Play(int seed = 1)
    {
        // The name is set before Start so the name plate and rank lines read Tester; the seed is
        // passed on to the host.
        PlayerPrefs.SetString(GameManager.prefPlayerName, "Tester");
        Start(seed);
        // One second of waiting gets past the loading canvas into the round.
        return Run("click Play", "wait 1");
    }

    /// <summary>
    /// Invariant formatting keeps a dot as the decimal separator in the stick command whatever the
    /// current culture.
    /// </summary>
    static string Stick(Vector2 d) { return FormattableString.Invariant($"stick {d.x} {d.y}"); }

    /// <summary>Steers at the nearest AI fleet every half second until done or the time is up.</summary>
    string Hunt(float seconds, Func<bool> done)
    {
        string printed = "";
        // done is checked before each step, so a condition already met runs no step; the aim is
        // taken again every 0.5 s because the fleets move.
        for (float t = 0; t < seconds && !done(); t += 0.5f)
            printed += Run(Stick((Pos(Nearest) - Pos(Player)).normalized), "wait 0.5");
        return printed;
    }

    [Fact]
    public void PlayLoadsThenRespawnsTheFleetInFormationAsAGhostAwayFromTheFleets()
    {
        PlayerPrefs.SetString(GameManager.prefPlayerName, "Tester");
        Start();
        // At 0.3 s the loading canvas is still up, yet the fleets and asteroids already exist, so
        // they are checked before the game canvas appears.
        var loading = Run("click Play", "wait 0.3", "show");
        Assert.Contains("canvas: Loading", loading);
        Assert.Contains("LoadingText=Locating your fleet...", loading);
        var afs = GameManager.instance.afs;
        Assert.Equal(Values.instance.InitialActiveAICount, afs.fleets.Count);
        Assert.All(afs.fleets, f => Assert.Contains(f.name, GameManager.instance.names));
        // Every AI fleet spawns farther than spawningZone minus 2 from the player.
        Assert.All(afs.fleets, f => Assert.True((Pos(f) - Pos(Player)).magnitude > afs.spawningZone - 2));
        var around = GameManager.instance.astroidSpace.GetComponentsInChildren<Transform>().Count(a => a.CompareTag("Astroid") && (a.position - Player.fh.transform.position).magnitude < 25);
        Assert.True(around >= Values.instance.InitialAstroidCount);

        var game = Run("wait 0.5", "show");
        Assert.Contains("canvas: Game", game);
        Assert.Contains("player: Tester at", game);
        // The respawned fleet has 3 ships, nothing pending, and the ghost flag set.
        Assert.Contains("ships 3 pending 0 score 0 kills 0 rank 13 ghost", game);
        Assert.Equal("Tester", Player.namePlate.text);
        var slots = FormationBuilder.instance.CreateFormation(3);
        // Each ship must sit within 0.6 of its slot from CreateFormation(3), measured from the
        // fleet position.
        for (int i = 0; i < 3; i++)
            Assert.True(((Vector2)Player.fh.shipsList[i].transform.position - Pos(Player) - slots[i].localPosition).magnitude < 0.6f);

        // A ghost is not hit; once the spell is over it is.
        var enemy = Nearest;
        // Hit while a ghost, the fleet keeps all 3 ships; 2.5 s later the flag is gone and the
        // same hit kills it.
        Hit(enemy, Player);
        Run("frames 2");
        Assert.Equal(3, Player.fh.shipsList.Count);
        Assert.DoesNotContain("ghost", Run("wait 2.5", "show"));
        Hit(enemy, Player);
        Run("frames 2");
        Assert.True(Player.isDead);
        Assert.DoesNotContain("Exception", loading + game);
    }

    [Fact]
    public void TheJoystickTurnsTheFleetOnEitherPad()
    {
        // Any saved best time starts on the main canvas, where the SwitchPad button is.
        PlayerPrefs.SetFloat(GameManager.prefsBestSessionTime, 1);
        Start();
        Run("click SwitchPad");
        Assert.True(GameManager.instance.DynamicPad.activeSelf);
        Run("click Play", "wait 1", "stick 0 1", "frames 1");
        var from = Pos(Player);
        Run("wait 1");
        var moved = Pos(Player) - from;
        // Pushing the stick up moves the fleet straight up, more than 3 units in a second with no
        // sideways drift.
        Assert.True(moved.y > 3 && Mathf.Abs(moved.x) < 0.01f);
        // A ship turned 90 degrees has a quaternion z of sin(45°), about 0.707, compared to 2
        // decimals.
        Assert.Equal(Mathf.Sin(45 * Mathf.Deg2Rad), Player.fh.shipsList[0].transform.rotation.z, 2);

        // Released, it keeps its heading.
        Run("release", "stick -1 0", "release", "frames 1");
        from = Pos(Player);
        Run("wait 1");
        moved = Pos(Player) - from;
        Assert.True(moved.x < -3 && Mathf.Abs(moved.y) < 0.01f);

        // Once its time has come, a turn of more than FormationRandomAngle re-shuffles the formation; a smaller one doesn't.
        float stamp = Player.fh.randomTimeStamp;
        // The 2 s wait lets the shuffle time come; (-1, 0.5) is about 27 degrees off the current
        // left heading and keeps the stamp, while straight down is 90 degrees off.
        Run("wait 2", "stick -1 0.5", "frames 1");
        Assert.Equal(stamp, Player.fh.randomTimeStamp);
        Run("stick 0 -1", "frames 1");
        // A reshuffle stamps the next one at Time.time plus FormationRandomRate.
        Assert.Equal(Time.time + Values.instance.FormationRandomRate, Player.fh.randomTimeStamp);
    }

    [Fact]
    public void HuntingWithAutoShootKillsAFleetAndGrowsWithItsShips()
    {
        Play(2);
        Run("toggle AutoShoot");
        Hunt(20, () => Player.killCount > 0);
        var shown = Run("show");
        Assert.Equal(1, Player.killCount);
        Assert.Matches(@"Title=You killed \w+! \| Description=\+\d+", shown);
        int destroyed = Player.shipsDestroyedInThisSession;
        Assert.True(destroyed >= 3);
        // The fleet size is 3 plus every ship destroyed, so each gained ship was added.
        Assert.Equal(3 + destroyed, Player.fh.shipsList.Count);
        // The score must be strictly more than the ships' value alone.
        Assert.True(Player.score > destroyed * Values.instance.ShipScoreValue);
        Assert.DoesNotContain("Exception", shown);
    }

    [Fact]
    public void ShootButtonFiresOncePerCooldownAndHitsWaitForTheAddShipButtonUpToTheCap()
    {
        Play();
        // Two clicks in the same frame fire one volley: 3 bullets, one per ship, and the cooldown
        // bar drops near 0.
        Run("click Shoot", "click Shoot", "frames 1");
        Assert.Equal(3, Bullets);
        Assert.True(Player.coolDownBar.value < 0.1f);
        Run("wait 0.5");
        // After 0.5 s the cooldown is full but the bullets are still flying; another 0.5 s clears
        // them.
        Assert.Equal(1, Player.coolDownBar.value);
        Assert.Equal(3, Bullets);
        Run("wait 0.5");
        Assert.Equal(0, Bullets);

        // Raises the cap to 5 by overwriting just that field of Values from JSON.
        JsonUtility.FromJsonOverwrite("{\"maxShipCountInAFleet\":5}", Values.instance);
        // With AutoAdd off, gained ships wait as ShipsToAdd until the AddShip button is pressed.
        Run("toggle AutoAdd");
        var target = Nearest;
        Assert.False(target.isSleeping);
        Hit(Player, target);
        var shown = Run("frames 2", "show");
        Assert.Equal(3, Player.shipsDestroyedInThisSession);
        // 3 ships are destroyed, but a cap of 5 with 3 ships on hand leaves room for only 2
        // pending.
        Assert.Contains("ShipsToAdd=2", shown);
        // The description is +N or +NxM; the gain is N times M, or just N when no multiplier is
        // shown.
        var kill = Regex.Match(shown, @"Description=\+(\d+)(x(\d))?");
        int gain = int.Parse(kill.Groups[1].Value) * (kill.Groups[3].Success ? int.Parse(kill.Groups[3].Value) : 1);
        // The score is 30 from the three ships plus that gain.
        Assert.Contains("ships 3 pending 2 score " + (30 + gain), shown);
        Assert.Contains("ShipsToAdd=0", Run("click AddShip", "show"));
        Assert.Equal(5, Player.fh.shipsList.Count);
        // The new ships join the re-formed formation.
        Run("wait 1");
        var slots = FormationBuilder.instance.CreateFormation(5);
        for (int i = 0; i < 5; i++)
            Assert.True(((Vector2)Player.fh.shipsList[i].transform.position - Pos(Player) - slots[i].localPosition).magnitude < 0.6f);
    }

    [Fact]
    public void AIFleetsSleepOutsideTheLodBoxChaseShootAndCreditKills()
    {
        Play();
        var fleets = GameManager.instance.afs.fleets;
        Assert.Contains(fleets, f => f.isSleeping);
        Assert.Contains(fleets, f => !f.isSleeping);
        foreach (var f in fleets)
        {
            // A fleet sleeps exactly when it is outside the camera's LOD box, and a sleeping
            // fleet's ship rigidbodies are not simulated.
            Assert.Equal(!FollowingCamera.instance.IsInsideOfLOD(Pos(f)), f.isSleeping);
            Assert.All(f.fh.shipsList, s => Assert.Equal(!f.isSleeping, s.rigidbody.simulated));
        }
        // The first fleet with types[0] set must, after a second, move toward the player: a dot
        // product above 0.9 is within about 26 degrees.
        var kamikaze = fleets.First(f => f.types[0]);
        Run("wait 1");
        Assert.True(Vector2.Dot(kamikaze.moveDirection, (Pos(Player) - Pos(kamikaze)).normalized) > 0.9f);

        // One fleet kills another: the killer scores and grows, the victim respawns fresh out of sight.
        var victim = Nearest;
        var killer = fleets.First(f => f != victim);
        // Scores and fleet size are captured before the hit so they can be compared after it.
        int score = killer.score, victimScore = victim.score, ships = killer.fh.shipsList.Count;
        Hit(killer, victim);
        var printed = Run("frames 2");
        Assert.DoesNotContain("You killed", printed);
        Assert.Equal(1, killer.killCount);
        Assert.True(killer.score >= score + victimScore);
        // The killer gains the victim's 3 ships; the victim comes back with 3 ships, a score under
        // 10, outside the LOD box.
        Assert.Equal(ships + 3, killer.fh.shipsList.Count);
        Assert.Equal(3, victim.fh.shipsList.Count);
        Assert.True(victim.score < 10);
        Assert.False(FollowingCamera.instance.IsInsideOfLOD(Pos(victim)));

        // Fleets that come near the hunting player shoot.
        bool shot = false;
        // shot latches to true once any bullet's hitter is not the player, and that ends the hunt.
        Hunt(10, () => shot = shot || BulletSpace.instance.GetComponentsInChildren<BulletIndicator>().Any(b => b.hitter != Player.transform));
        Assert.True(shot);
    }

    [Fact]
    public void KillOfTheFirstRankedScoresFiveTimesAndTheRankingFollows()
    {
        Play();
        var target = Nearest;
        string name = target.name;
        // A score of 1000 puts the target first after one frame.
        target.score = 1000;
        var ranked = Run("frames 1", "show");
        Assert.Equal(1, target.rankNo);
        Assert.Contains("Rank1=1. " + name + "  1000", ranked);
        Hit(Player, target);
        var shown = Run("frames 3", "show");
        // The gain shown with x5 is at least the target's 1000, and the player's score is 30 from
        // the three ships plus five times that gain.
        var gain = int.Parse(Regex.Match(shown, @"Title=You killed " + name + @"! \| Description=\+(\d+)x5").Groups[1].Value);
        Assert.True(gain >= 1000);
        Assert.Equal(30 + 5 * gain, Player.score);
        Assert.Equal(1, Player.rankNo);
        Assert.Contains("Rank1=1. Tester  " + Player.score, shown);

        // A message that comes while that one is up waits for it, then stays up for its own time.
        Player.ghostModeTimer = 0;
        Run("wait 1");
        var killer = GameManager.instance.afs.fleets.First(f => f != target);
        Hit(killer, Player);
        // Three frames after the death the kill message is still up; the death message appears 1.2
        // s later.
        Assert.Contains("Title=You killed " + name + "!", Run("frames 3", "show"));
        Assert.Contains(killer.name + " killed you!", Run("wait 1.2", "show"));

        // Cut off by the menu, it is shown out in the next round, and the kills after it are told.
        Run("wait 2.1");
        // Congrats canvases may come up one after another after the round; each is closed, at most
        // 20 times.
        for (int i = 0; i < 20 && UICanvasController.instance.CurrentCanvasType == UICanvasType.Congrats; i++) Run("click CongratsClose", "frames 2");
        Run("click Play", "wait 1");
        Hit(Player, GameManager.instance.afs.fleets.First(f => !f.isSleeping));
        // The wait of 2.2 s gives the leftover message time to finish before the new kill is told.
        Assert.Contains("Title=You killed", Run("frames 3", "wait 2.2", "show"));
    }

    string ToTheBorder()
    {
        // Heads along x on the side of the centre the fleet is already on, so it moves outward.
        var printed = Run(Stick(new Vector2(Math.Sign(Pos(Player).x), 0)));
        // Steps 5 frames at a time, at most 60 times, until the fleet is on the border.
        for (int i = 0; i < 60 && !Player.fh.isOnBorder(); i++) printed += Run("frames 5");
        return printed + Run("frames 2", "show");
    }

    string OutOfTheMap()
    {
        string printed = "";
        for (int i = 0; i < 60 && !Player.fh.isOutOfMap(); i++) printed += Run("frames 5");
        return printed + Run("frames 2", "show");
    }

    [Fact]
    public void BorderWarnsThenOutOfTheMapACountdownKills()
    {
        Play();
        Assert.Contains("Title=Warning! Return The Field |", ToTheBorder());
        var danger = OutOfTheMap();
        Assert.DoesNotContain("Warning!", danger);
        // The countdown starts at 5 s, and a step may already have passed, so 4.8 or 4.9 also
        // match.
        Assert.Matches(@"Title=Danger! Return The Field! \| Description=(5\.0|4\.[89]) sec", danger);
        // After 4.2 s the countdown reads 0-point-something and the fleet still lives; one more
        // second kills it.
        Assert.Contains("Description=0.", Run("wait 4.2", "show"));
        Assert.False(Player.isDead);
        Assert.Contains("Description=You are annihilated!", Run("wait 1", "show"));
        Assert.True(Player.isDead);
    }

    [Fact]
    public void ComingBackIntoTheMapStopsTheCountdownAndALaterExitGetsAFullOne()
    {
        Play();
        ToTheBorder();
        OutOfTheMap();
        // After 2 s outside, the fleet steers back toward the centre, and frames are stepped until
        // it is inside the map again.
        var back = Run("wait 2", Stick(new Vector2(-Math.Sign(Pos(Player).x), 0)));
        for (int i = 0; i < 60 && Player.fh.isOutOfMap(); i++) back += Run("frames 5");
        Assert.DoesNotContain("Danger!", Run("frames 2", "show"));
        Run(Stick(new Vector2(Math.Sign(Pos(Player).x), 0)));
        OutOfTheMap();
        var later = Run("wait 4.2", "show");
        // A later exit starts again from the full time: 4.2 s in it reads 0-point-something and
        // the fleet is alive, so no time was carried over from the first exit.
        Assert.Contains("Title=Danger! Return The Field! | Description=0.", later);
        Assert.False(Player.isDead);
    }
}
