/*
 * Pools ships as inactive children of this object. Start creates ShipBuffer hidden, unsimulated
 * ships, ReturnShip hands one out or instantiates a new one when the pool is empty, and RemoveShip
 * takes ships back. The child count is the pool size, so parenting a ship to a fleet transform
 * takes it out of the pool and parenting it back returns it. Every hand-out and removal sets
 * needFormation on the formation so that it re-forms.
 */
using UnityEngine;

public class ShipSpace : MonoBehaviour
{
    public static ShipSpace instance;

    public Material defaultMat;

    public GameObject ship;

    /// <summary>
    /// Scratch reference reused by each method; it holds no state between calls.
    /// </summary>
    Ship s;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        for (int i = 0; i < Values.instance.ShipBuffer; i++)
        {
            GameObject gm = Instantiate(ship, transform.position, Quaternion.identity);
            s = gm.GetComponent<Ship>();
            s.spriteRenderer.sharedMaterial = defaultMat;
            gm.transform.SetParent(transform);
            s.spriteRenderer.enabled = false;
            s.spriteRenderer.color = Color.white;
            s.rigidbody.simulated = false;
        }
    }

    /// <summary>
    /// Used when a fleet loses ships without a bullet, as on death. A non-null hitter is recorded
    /// as the fleet's last hitter before the fleet counter drops, and the ship goes back to the
    /// pool with no size limit.
    /// </summary>
    public void RemoveShip(Ship ship, Fleet hitter)
    {
        if (hitter != null)
        {
            ship.fh.fleet.lastHitter = hitter;
        }
        ship.fh.fleet.DecreaseCounter();
        ship.RemoveFromFH();
        ship.fh.needFormation = true;
        ship.spriteRenderer.enabled = false;
        ship.rigidbody.simulated = false;
        ship.collider.enabled = false;
        ship.transform.SetParent(transform);
    }

    /// <summary>
    /// For bullet hits, the bullet is removed and the ship handled only when the formation accepts
    /// the removal. The pool is refilled up to ShipBuffer, and past that the ship is destroyed.
    /// </summary>
    public void RemoveShip(Ship ship, Bullet b, int i)
    {
        if (ship.RemoveFromFH(b))
        {
            BulletSpace.instance.RemoveBullet(b, i);
            if (transform.childCount < Values.instance.ShipBuffer)
            {
                ship.spriteRenderer.enabled = false;
                ship.rigidbody.simulated = false;
                ship.collider.enabled = false;
                ship.transform.SetParent(transform);
            }
            else
            {
                Destroy(ship.gameObject);
            }
        }
    }

    public Ship ReturnShip(Transform ships, Transform perception,Vector2 moveDirection, FormationHandler fh,Color c)
    {
        // An empty pool instantiates a fresh ship scattered within 2 units of perception; a pooled
        // ship is placed exactly at perception and re-enabled.
        if (transform.childCount == 0)
        {
            GameObject gm = Instantiate(ship, (Vector2)perception.position + Random.insideUnitCircle * 2 , Quaternion.identity);
            gm.transform.SetParent(ships);
            s = gm.GetComponent<Ship>();
            s.Initialize(moveDirection, fh, c);
            s.rigidbody.simulated = true;
            s.spriteRenderer.sprite = GameManager.instance.ShipStore.shipTypes[0].shipSprite;
            s.spriteRenderer.color = c;
            s.spriteRenderer.sharedMaterial = defaultMat;
            fh.needFormation = true;
            return s;
        }
        else
        {
            s = transform.GetChild(0).GetComponent<Ship>();
            s.transform.position = (Vector2)perception.position;
            s.Initialize(moveDirection, fh, c);
            s.rigidbody.simulated = true;
            s.spriteRenderer.enabled = true;
            s.spriteRenderer.sprite = GameManager.instance.ShipStore.shipTypes[0].shipSprite;
            s.spriteRenderer.color = c;
            s.collider.enabled = true;
            s.transform.SetParent(ships);
            fh.needFormation = true;
            return s;
        }
    }

    /// <summary>
    /// Skin variant: the sprite comes from skin and is drawn white, so the tint c set by Initialize
    /// is overwritten and the sprite keeps its own colors.
    /// </summary>
    public Ship ReturnShip(Transform ships, Transform perception, Vector2 moveDirection, FormationHandler fh, Color c,Sprite skin)
    {
        if (transform.childCount == 0)
        {
            GameObject gm = Instantiate(ship, (Vector2)perception.position + Random.insideUnitCircle * 2, Quaternion.identity);
            gm.transform.SetParent(ships);
            s = gm.GetComponent<Ship>();
            s.Initialize(moveDirection, fh, c);
            s.rigidbody.simulated = true;
            s.spriteRenderer.sprite = skin;
            s.spriteRenderer.sharedMaterial = defaultMat;
            s.spriteRenderer.color = Color.white;
            fh.needFormation = true;
            return s;
        }
        else
        {
            s = transform.GetChild(0).GetComponent<Ship>();
            s.transform.position = (Vector2)perception.position;
            s.Initialize(moveDirection, fh, c);
            s.rigidbody.simulated = true;
            s.spriteRenderer.enabled = true;
            s.spriteRenderer.color = Color.white;
            s.spriteRenderer.sprite = skin;
            s.collider.enabled = true;
            s.transform.SetParent(ships);
            fh.needFormation = true;
            return s;
        }
    }
}
