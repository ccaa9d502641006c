// TODO: the run issue writes the behaviour
using UnityEngine;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// The pose and lens a controller computes; CameraManager puts it onto the camera.
    /// </summary>
    public class CameraTransform
    {
        public Vector3 position;
        public Vector3 forward;
        public float fieldOfView;
        public float nearClipPlane;
        public float farClipPlane;

        public Vector3 right
        {
            get { return Vector3.zero; }
        }

        public Vector3 up
        {
            get { return Vector3.zero; }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float degrees)
        {
        }
    }

    public CameraTransform cameraTransform = new CameraTransform();

    public virtual void CameraUpdate()
    {
    }
}
