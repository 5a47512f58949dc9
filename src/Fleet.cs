using UnityEngine;
using TMPro;

/// <summary>
/// Base of the player's fleet and the AI fleets. Its children are 0 the ships, 1 the pivot (an AI's
/// perception) and 2 the formation handler, whose child 0 is the name plate.
/// </summary>
public abstract class Fleet : MonoBehaviour
{
    public delegate void FleetDied(Pivot pivot);
    public static event FleetDied OnFleetDied;

    public delegate void PlayerKillFleet(string killerName, string victimName, int acquiredScore, int killerRank, int victimRank, bool isPlayer);
    public static event PlayerKillFleet OnPlayerKillFleet;

    public FormationHandler fh;
    public Pivot pivot;
    public Vector2 moveDirection;
    public float moveDegree;
    public bool isSleeping;
    public bool isAI;
    public int score;
    public int killCount;
    public int rankNo;
    public Fleet lastHitter;
    public int tempCounter;
    public bool AutoAddShips;
    public int SkinIndexx;
    public Color playerColor;
    public TextMeshPro scorePlate;
    public bool goingToDie;
    public bool ghostMode;
    public float ghostModeTimer;
    public float timeStamp;

    #region Unity Functions

    protected virtual void Awake()
    {
        pivot = transform.GetChild(1).GetComponent<Pivot>();
    }

    protected virtual void Update()
    {
        // DecreaseCounter marks the fleet when its last ship leaves; it dies here, once the removal
        // is over.
        if (goingToDie)
            Die();
    }

    protected virtual void FixedUpdate()
    {
        if (ghostMode && ghostModeTimer < Time.time)
        {
            ghostMode = false;
            GhostMode();
        }
    }

    #endregion

    /// <summary>
    /// Starts a new life heading along random, with the initial ships and a clean score.
    /// </summary>
    public virtual void Initialize(Vector2 random)
    {
        ChangeDirection(random);
        score = 0;
        killCount = 0;
        lastHitter = null;
        tempCounter = Values.instance.InitialShipCountInAFleet;
        AddShipsFromCounter(SkinIndexx);
        // The speed is set before the first Form, since steering scales the heading by it.
        fh.FleetSpeedCalc();
        UpdateScoreText();
    }

    public virtual void IncreaseCounter()
    {
        score += Values.instance.ShipScoreValue;
        UpdateScoreText();

        // Pending ships only grow while current plus pending stays under the cap. With a cap of
        // 50, 45 ships and 4 pending make 49, so one more is queued; at 50 none is.
        if (fh.shipsList.Count + HowManyShipsICanGet() < Values.instance.MaxShipCountInAFleet)
        {
            tempCounter += 1;
        }

        if (AutoAddShips)
        {
            AddShipsFromCounter(SkinIndexx);
        }
    }

    public virtual void DecreaseCounter()
    {
        // The leaving ship is still in the list here, so a count of one means the last one.
        if (fh.shipsList.Count <= 1)
            goingToDie = true;
    }

    /// <summary>
    /// Pending ships that still fit under MaxShipCountInAFleet.
    /// </summary>
    public int HowManyShipsICanGet()
    {
        return Mathf.Min(tempCounter, Values.instance.MaxShipCountInAFleet - fh.shipsList.Count);
    }

    public virtual void AddShipsFromCounter(int skinIndex)
    {
        Ship s;
        for (int i = HowManyShipsICanGet(); i > 0; i--)
        {
            // Skin 0 is tinted with the fleet colour; other skins show their own sprite.
            if (skinIndex == 0)
                s = ShipSpace.instance.ReturnShip(transform.GetChild(0), pivot.transform, moveDirection, fh, playerColor);
            else
                s = ShipSpace.instance.ReturnShip(transform.GetChild(0), pivot.transform, moveDirection, fh, playerColor, GameManager.instance.ShipStore.shipTypes[skinIndex].shipSprite);
            s.GhostMode(ghostMode);
            s.Sleep(isSleeping);
            fh.AddShip(s);
        }
        // Ships beyond the cap are dropped.
        tempCounter = 0;
    }

    public void ChangeDirection(Vector2 direction)
    {
        moveDirection = direction.normalized;
        moveDegree = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
        for (int i = 0; i < fh.shipsList.Count; i++)
            fh.shipsList[i].moveDirection = moveDirection;
    }

    /// <summary>
    /// Every ship fires once, at most once per CoolDown seconds.
    /// </summary>
    public void Shoot()
    {
        if (timeStamp < Time.time)
        {
            timeStamp = Time.time + Values.instance.CoolDown;
            float speed = fh.BulletSpeedCalc() * Values.instance.BulletSpeed;
            for (int i = 0; i < fh.shipsList.Count; i++)
                fh.shipsList[i].Shoot(speed);
        }
    }

    public void GhostMode()
    {
        for (int i = 0; i < fh.shipsList.Count; i++)
            fh.shipsList[i].GhostMode(ghostMode);
    }

    public void Die()
    {
        DieEvents();
    }

    /// <summary>
    /// Credits the kill of a fleet with this score and rank: rank 1 counts five times, ranks 2 to
    /// 5 twice. Returns the score added.
    /// </summary>
    public int AddKillScore(int score, int rank)
    {
        if (rank == 1) score *= 5;
        else if (rank < 6) score *= 2;
        this.score += score;
        killCount++;
        UpdateScoreText();
        return score;
    }

    public static void SendKillEvent(string killerName, string victimName, int acquiredScore, int killerRank, int victimRank, bool isPlayer)
    {
        if (OnPlayerKillFleet != null)
            OnPlayerKillFleet(killerName, victimName, acquiredScore, killerRank, victimRank, isPlayer);
    }

    public void NotifyOnDead()
    {
        if (OnFleetDied != null)
            OnFleetDied(pivot);
    }

    protected abstract void DieEvents();

    public abstract void RandomRespawn(bool isRevive = false);

    public virtual void UpdateScoreText()
    {
        scorePlate.text = score.ToString();
    }
}
