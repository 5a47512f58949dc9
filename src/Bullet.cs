/// <summary>
/// A pooled shot of BulletSpace: the fleet it is credited to, its object in the scene and the
/// distance it has left to fly.
/// </summary>
public class Bullet
{
    public Fleet fleet;
    public BulletIndicator indicator;
    public float range;
}
