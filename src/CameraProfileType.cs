// TODO: the run issue writes the behaviour
public enum CameraProfileType
{
    Character,
    GrappleFire,
    GrapplePull,
    GrappleSwing,
    GrappleFall
}
