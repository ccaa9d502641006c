// TODO: the run issue writes the behaviour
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
