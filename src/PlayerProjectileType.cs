// TODO: the run issue writes the behaviour
public enum PlayerProjectileType
{
    Batarang,
    BatmobileMissiles
}
