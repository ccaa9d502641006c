/// <summary>
/// Camera profiles: one for the character, four for grapple stages.
/// </summary>
public enum CameraProfileType
{
    Character,
    GrappleFire,
    GrapplePull,
    GrappleSwing,
    GrappleFall
}
