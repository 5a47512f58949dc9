using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the AI fleets from the prefab, gives them idle score and keeps them out of the player's
/// spawning zone. Dead AIs respawn by themselves.
/// </summary>
public class AIFleetSpace : MonoBehaviour
{
    public GameObject aiFleet;
    public float spawningZone = 20;
    public List<AIFleet> fleets;

    float timeStamp;

    void Start()
    {
        Values v = Values.instance;
        fleets = new List<AIFleet>();
        for (int i = 0; i < v.InitialActiveAICount; i++)
        {
            GameObject gm = Instantiate(aiFleet, transform);
            AIFleet f = gm.GetComponent<AIFleet>();
            // The first ones are kamikazes, then player killers; the last ones never flee.
            f.types = new bool[5];
            f.types[0] = i < v.OnStartKamikazeCount;
            f.playerKiller = !f.types[0] && i < v.OnStartKamikazeCount + v.OnStartKillerCount;
            f.types[2] = i >= v.InitialActiveAICount - v.AINoFleeCount;
            f.steeringForce = v.SteeringForce;
            f.pivot.GetComponent<CircleCollider2D>().radius = i < v.AIWithPerceptionOneCount ? v.PerceptionRadiusOne : v.PerceptionRadiusTwo;
            f.RandomRespawn();
            fleets.Add(f);
            Scoreboard.instance.fleets.Add(f);
        }
    }

    void Update()
    {
        // Every AIFleetSpaceUpdateTimer seconds each AI gains up to AIIdleScoreUpdateModifier.
        if (timeStamp < Time.time)
        {
            timeStamp = Time.time + Values.instance.AIFleetSpaceUpdateTimer;
            for (int i = 0; i < fleets.Count; i++)
            {
                fleets[i].score += Random.Range(0, Values.instance.AIIdleScoreUpdateModifier + 1);
                fleets[i].UpdateScoreText();
            }
        }
    }

    public void PurgeAIsInSpawningZone(Vector2 position)
    {
        for (int i = 0; i < fleets.Count; i++)
        {
            if (Vector2.Distance(fleets[i].fh.transform.position, position) < spawningZone)
                fleets[i].RandomRespawn();
        }
    }
}
