/// <summary>
/// The two shake strengths; Player uses Small on absorbed hits, Large on death.
/// </summary>
public enum CameraShakeType
{
    Small,
    Large
}
