/*
 * Serves as a trigger-area sensor for an AI fleet: it keeps lists of bullets and pivots that enter
 * and leave its collider, and drops entries when the static fleet-death or bullet-death events
 * fire. GetDirection picks a target, either the live player for fleets flagged by types[0] or else
 * the nearest eligible pivot, and then asks Steering for a heading from this sensor's state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Perception : Pivot
{
    public AIFleet fleet;
    public List<BulletIndicator> bullets;
    public List<Pivot> enemies;
    public Pivot closestEnemy;

    private void Start()
    {
        bullets = new List<BulletIndicator>();
        enemies = new List<Pivot>();
        // Start takes the fleet from the parent object. A fleet passed earlier through Initialize
        // is replaced here.
        fleet = transform.parent.GetComponent<AIFleet>();
    }

    public void Initialize(AIFleet fleet)
    {
        this.fleet = fleet;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.CompareTag(Values.instance.bulletTag))
        {
            // Skips bullets whose hitter is this sensor's parent object, so a fleet does not react
            // to its own shots.
            if (collider.gameObject.GetComponent<BulletIndicator>().hitter.gameObject.GetInstanceID() != transform.parent.gameObject.GetInstanceID())
            {
                bullets.Add(collider.GetComponent<BulletIndicator>());
            }
        }
        else if (collider.gameObject.CompareTag(Values.instance.pivotTag))
        {
            // This component is itself a Pivot, so its own object is excluded from the enemy list.
            if (collider.gameObject.GetInstanceID() != this.gameObject.GetInstanceID())
            {
                enemies.Add(collider.GetComponent<Pivot>());
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.CompareTag(Values.instance.bulletTag))
        {
            bullets.Remove(collider.GetComponent<BulletIndicator>());
        }
        else if (collider.gameObject.CompareTag(Values.instance.pivotTag))
        {
            enemies.Remove(collider.GetComponent<Pivot>());
        }
    }

    private void SetClosestTarget()
    {
        Vector2 location = transform.position;

        // A fleet with types[0] set targets the player pivot whenever the player is alive,
        // regardless of distance.
        if (fleet.types[0] && !GameManager.instance.isPlayerDead)
        {
            closestEnemy = GameManager.instance.playerFleet.pivot;
        }
        else
        {
            closestEnemy = GetClosestFrom(enemies, location);
        }
    }

    public Vector2 GetDirection()
    {
        SetClosestTarget();
        return Steering.FinalDirection(this);
    }

    /// <summary>
    /// Returns null for a null or empty list, or when no pivot qualifies. Sleeping fleets and AI
    /// fleets with types[0] set are never chosen. Squared distances are compared, so no square root
    /// is needed.
    /// </summary>
    protected static Pivot GetClosestFrom(List<Pivot> enemies, Vector2 position)
    {
        Pivot currentEnemy = null;

        for (int i = 0; enemies != null && i < enemies.Count; i++)
        {
            if (!enemies[i].formationHandler.fleet.isSleeping)
            {
                if (currentEnemy == null || ((Vector2)enemies[i].transform.position - position).sqrMagnitude < ((Vector2)currentEnemy.transform.position - position).sqrMagnitude)
                {
                    if (!enemies[i].formationHandler.fleet.isAI || !((AIFleet)enemies[i].formationHandler.fleet).types[0])
                    {
                        currentEnemy = enemies[i];
                    }
                }
            }
        }
        return currentEnemy;
    }

    private void Perception_OnFleetDied(Pivot fleet)
    {
        enemies.Remove(fleet);

        // Forgets the dead fleet as this fleet's last hitter, so no reference to it remains.
        if (this.fleet.lastHitter == fleet.formationHandler.fleet)
        {
            this.fleet.lastHitter = null;
        }
    }

    private void Perception_OnBulletDied(BulletIndicator bullet)
    {
        bullets.Remove(bullet);
    }

    /// <summary>
    /// Subscribing only while enabled keeps disabled sensors from receiving static death events.
    /// </summary>
    private void OnEnable()
    {
        Fleet.OnFleetDied += Perception_OnFleetDied;
        BulletIndicator.OnBulletDied += Perception_OnBulletDied;
    }

    private void OnDisable()
    {
        Fleet.OnFleetDied -= Perception_OnFleetDied;
        BulletIndicator.OnBulletDied -= Perception_OnBulletDied;
    }
}
