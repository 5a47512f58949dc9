/*
 * One pooled ship of a fleet formation. It caches its physics, sprite and collider components in
 * Awake, takes a heading, an owning formation and a tint in Initialize, and fires only while its
 * rigidbody is simulated. Removal is handed to its FormationHandler, and ShipSpace pools ships by
 * turning simulation, rendering and collision off.
 */
using UnityEngine;

public class Ship : MonoBehaviour
{
    public Vector2 moveDirection;
    public Rigidbody2D rigidbody;
    public SpriteRenderer spriteRenderer;
    public FormationHandler fh;
    public Collider2D collider;
    public Vector2 previousPositionInformation;
    public float localLerpTimer;
    public bool isGoingToDie;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        collider = GetComponent<Collider2D>();
    }

    public void Initialize(Vector2 moveDirection, FormationHandler fh, Color c)
    {
        this.moveDirection = moveDirection;
        this.fh = fh;
        spriteRenderer.color = c;
        isGoingToDie = false;
    }

    /// <summary>
    /// Sleeping or pooled ships have simulation off and do not shoot; the bullet starts one
    /// moveDirection ahead of the ship.
    /// </summary>
    public void Shoot(float speed)
    {
        if (rigidbody.simulated)
            BulletSpace.instance.Shoot((Vector2)transform.position + moveDirection, transform.parent.parent, fh, speed);
    }

    public void RemoveFromFH()
    {
        fh.RemoveShip(this);
    }

    public bool RemoveFromFH(Bullet b)
    {
        return fh.RemoveShip(this, b);
    }

    /// <summary>
    /// On moves the ship to layer 0, the default layer; off puts it back on layer 9.
    /// </summary>
    public void GhostMode(bool onOrOff)
    {
        if (onOrOff)
            gameObject.layer = 0;
        else
            gameObject.layer = 9;
    }

    public void Sleep(bool sleep)
    {
        // Sleep(true) turns simulation off and Sleep(false) back on; it is written only on a change.
        if (rigidbody.simulated == sleep) rigidbody.simulated = !sleep;
    }
}
