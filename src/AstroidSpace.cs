using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asteroids, each circling its own centre. InitialAstroidCount are made at the start, then one
/// every AstroidSpawnRate seconds up to MaxAstroidCount.
/// </summary>
public class AstroidSpace : MonoBehaviour
{
    class Orbit
    {
        public Transform astroid;
        public Vector2 center;
        public float radius, speed, angle;
    }

    public GameObject astroid;
    public float fillRadius = 20;

    List<Orbit> orbits = new List<Orbit>();
    float spawnTimeStamp;

    void Start()
    {
        for (int i = 0; i < Values.instance.InitialAstroidCount; i++)
            Spawn();
        spawnTimeStamp = Time.time + Values.instance.AstroidSpawnRate;
    }

    void Update()
    {
        if (orbits.Count < Values.instance.MaxAstroidCount && spawnTimeStamp < Time.time)
        {
            Spawn();
            spawnTimeStamp = Time.time + Values.instance.AstroidSpawnRate;
        }

        // Speeds are in degrees a second.
        foreach (Orbit o in orbits)
        {
            o.angle += o.speed * Time.deltaTime;
            o.astroid.position = o.center + new Vector2(Mathf.Cos(o.angle * Mathf.Deg2Rad), Mathf.Sin(o.angle * Mathf.Deg2Rad)) * o.radius;
        }
    }

    void Spawn()
    {
        float area = Values.instance.AreaSize;
        Orbit o = new Orbit();
        o.astroid = Instantiate(astroid, transform).transform;
        o.center = new Vector2(Random.Range(-area, area), Random.Range(-area, area));
        o.radius = Random.Range(Values.instance.AstroidRotationRadiusMin, Values.instance.AstroidRotationRadiusMax);
        o.speed = Random.Range(Values.instance.AstroidRotationSpeedMin, Values.instance.AstroidRotationSpeedMax);
        o.angle = Random.Range(0f, 360f);
        orbits.Add(o);
    }

    /// <summary>
    /// Moves the first InitialAstroidCount asteroids to circle within fillRadius of the point.
    /// </summary>
    public void FillAstroidsAroundRespawnPoint(Vector2 position)
    {
        for (int i = 0; i < orbits.Count && i < Values.instance.InitialAstroidCount; i++)
            orbits[i].center = position + Random.insideUnitCircle * fillRadius;
    }
}
