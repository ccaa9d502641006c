// TODO: the run issue writes the behaviour
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public Vector3 position;
    public float groundHeight;
    public float additionalHorizontalOffset;
    public FollowCameraController followCameraController;

    public void CancelJump()
    {
    }

    public void StartJump(bool fromInput)
    {
    }

    public void StartSlide()
    {
    }

    public void ChangeLanes(bool moveLeft, bool bounceBack)
    {
    }

    public void OverrideHeight(float height)
    {
    }
}
