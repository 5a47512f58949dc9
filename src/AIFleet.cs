using UnityEngine;

/// <summary>
/// A fleet steered by its Perception (child 1). types[0] goes for the player, types[2] never flees,
/// types[4] never evades bullets. Outside the camera's LOD box its ships sleep.
/// </summary>
public class AIFleet : Fleet
{
    public bool[] types;
    public bool flee;
    public bool playerKiller;
    public float steeringForce;

    protected override void Awake()
    {
        base.Awake();
        isAI = true;
        AutoAddShips = true;
    }

    protected override void Update()
    {
        if (fh.timeStamp < Time.time && fh.needFormation)
            fh.Form();

        base.Update();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        bool sleep = !FollowingCamera.instance.IsInsideOfLOD(fh.transform.position);
        if (sleep != isSleeping)
        {
            isSleeping = sleep;
            for (int i = 0; i < fh.shipsList.Count; i++)
                fh.shipsList[i].Sleep(sleep);
        }

        Perception perception = (Perception)pivot;
        ChangeDirection(perception.GetDirection());
        Pivot enemy = perception.closestEnemy;
        // It flees from a bigger enemy and shoots at one in bullet range.
        flee = enemy != null && enemy.formationHandler.shipsList.Count > fh.shipsList.Count;
        if (enemy != null && Vector2.Distance(enemy.transform.position, pivot.transform.position) < Values.instance.BulletRange)
            Shoot();

        fh.HandlerPosition();
        if (!isSleeping)
            fh.RearrangeShips();
        fh.DieCheck();
    }

    protected override void DieEvents()
    {
        // As for the player, a fleet that dies with ships left credits nobody.
        if (fh.shipsList.Count > 0) lastHitter = null;

        if (lastHitter != null)
        {
            int acquiredScore = lastHitter.AddKillScore(score, rankNo);
            if (!lastHitter.isAI)
                SendKillEvent(lastHitter.name, name, acquiredScore, lastHitter.rankNo, rankNo, true);
        }
        NotifyOnDead();
        RandomRespawn();
    }

    /// <summary>
    /// Comes back with a new name and colour outside the LOD box and away from the living player.
    /// </summary>
    public override void RandomRespawn(bool isRevive = false)
    {
        for (int i = fh.shipsList.Count; i > 0; i--)
        {
            ShipSpace.instance.RemoveShip(fh.shipsList[i - 1], null);
        }
        goingToDie = false;

        float area = Values.instance.AreaSize;
        Vector2 rnd;
        do
            rnd = new Vector2(Random.Range(-area, area), Random.Range(-area, area));
        while (FollowingCamera.instance.IsInsideOfLOD(rnd) || (!GameManager.instance.isPlayerDead &&
            Vector2.Distance(rnd, GameManager.instance.playerFleet.fh.transform.position) < GameManager.instance.afs.spawningZone));
        transform.GetChild(1).position = rnd;
        transform.GetChild(2).position = rnd;

        name = GameManager.instance.names[Random.Range(0, GameManager.instance.names.Count)];
        fh.transform.GetChild(0).GetComponent<TextMesh>().text = name;
        playerColor = GameManager.instance.colorList[Random.Range(0, GameManager.instance.colorList.Count)];
        Initialize(Random.insideUnitCircle);
    }
}
