/// <summary>
/// The kinds of projectile the player can throw.
/// </summary>
public enum PlayerProjectileType
{
    Batarang,
    BatmobileMissiles
}
