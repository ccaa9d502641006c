/// <summary>
/// The kinds of power-up, used to tell power-ups apart and to ask whether one may start.
/// </summary>
public enum PowerUpType
{
    Vehicle,
    Shield,
    Invincibility,
    GrappleBeam,
    Tutorial,
    AreaTransition,
    Miscellaneous
}
