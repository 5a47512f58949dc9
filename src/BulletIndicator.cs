using UnityEngine;

/// <summary>
/// The scene object of a bullet. It is tagged "Bullet" and has a trigger collider, so perceptions
/// see it and evade.
/// </summary>
public class BulletIndicator : MonoBehaviour
{
    public delegate void BulletDied(BulletIndicator bullet);
    public static event BulletDied OnBulletDied;

    public Transform hitter;
    public Vector2 direction;
    public float speed;

    /// <summary>
    /// A deactivated bullet raises no trigger exit, so perceptions are told here.
    /// </summary>
    public void Die()
    {
        gameObject.SetActive(false);
        if (OnBulletDied != null)
            OnBulletDied(this);
    }
}
