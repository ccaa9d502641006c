// TODO: the run issue writes the behaviour
using UnityEngine;

public class CameraManager : MonoSingleton<CameraManager>
{
    public void SetController(CameraController controller)
    {
    }
}
