using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools BulletBuffer bullets, flies them BulletRange along their fleet's heading and removes a
/// ship of another fleet that one of them touches.
/// </summary>
public class BulletSpace : MonoBehaviour
{
    public static BulletSpace instance;

    public GameObject bullet;
    public float radius = 0.3f;

    List<Bullet> pool = new List<Bullet>();
    List<Bullet> bullets = new List<Bullet>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        for (int i = 0; i < Values.instance.BulletBuffer; i++)
        {
            Bullet b = new Bullet();
            b.indicator = Instantiate(bullet, transform).GetComponent<BulletIndicator>();
            b.indicator.gameObject.SetActive(false);
            pool.Add(b);
        }
    }

    void FixedUpdate()
    {
        // Backwards, so a bullet removed at i leaves the ones still to visit in place.
        for (int i = bullets.Count - 1; i >= 0; i--)
        {
            Bullet b = bullets[i];
            BulletIndicator bi = b.indicator;
            bi.transform.position += (Vector3)(bi.direction * bi.speed);
            b.range -= bi.speed;
            if (b.range < 0)
            {
                RemoveBullet(b, i);
                continue;
            }
            // Ghost ships are on layer 0, so only ships that can be hit are found.
            foreach (Collider2D c in Physics2D.OverlapCircleAll(bi.transform.position, radius, 1 << 9))
            {
                Ship s = c.GetComponent<Ship>();
                if (s.fh.fleet != b.fleet)
                {
                    ShipSpace.instance.RemoveShip(s, b, i);
                    break;
                }
            }
        }
    }

    public void Shoot(Vector2 position, Transform fleet, FormationHandler fh, float speed)
    {
        // With the pool empty, the oldest bullet in flight is taken back.
        if (pool.Count == 0)
            RemoveBullet(bullets[0], 0);
        Bullet b = pool[pool.Count - 1];
        pool.RemoveAt(pool.Count - 1);
        b.fleet = fh.fleet;
        b.range = Values.instance.BulletRange;

        BulletIndicator bi = b.indicator;
        bi.hitter = fleet;
        bi.direction = ((Vector2)fh.moveDirection).normalized;
        bi.speed = speed;
        bi.transform.position = position;
        bi.gameObject.SetActive(true);
        bullets.Add(b);
    }

    public void RemoveBullet(Bullet b, int i)
    {
        bullets.RemoveAt(i);
        b.indicator.Die();
        pool.Add(b);
    }

    /// <summary>
    /// Bullets closer than BulletRange to the respawn point could still reach it.
    /// </summary>
    public void PurgeBulletsInSpawningZone(Vector2 position)
    {
        for (int i = bullets.Count - 1; i >= 0; i--)
        {
            if (Vector2.Distance(bullets[i].indicator.transform.position, position) < Values.instance.BulletRange)
                RemoveBullet(bullets[i], i);
        }
    }
}
