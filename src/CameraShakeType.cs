// TODO: the run issue writes the behaviour
public enum CameraShakeType
{
    Small,
    Large
}
