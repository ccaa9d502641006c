/*
 * A base controller whose subclasses fill cameraTransform in CameraUpdate. The transform derives a
 * horizontal right axis from world up and forward, and an up axis from the two, and can orbit a
 * point.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    // The pose and lens a controller computes; CameraManager puts it onto the camera.
    public class CameraTransform
    {
        public Vector3 position;
        public Vector3 forward;
        public float fieldOfView;
        public float nearClipPlane;
        public float farClipPlane;

        public Vector3 right
        {
            get { return Vector3.Normalize(Vector3.Cross(Vector3.up, forward)); }
        }

        public Vector3 up
        {
            get { return Vector3.Cross(forward, right); }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float degrees)
        {
            Quaternion rotation = Quaternion.AngleAxis(degrees, axis);
            // Only the offset from point is rotated, so the distance to point is unchanged, and
            // forward turns by the same rotation.
            position = point + rotation * (position - point);
            forward = rotation * forward;
        }
    }

    public CameraTransform cameraTransform = new CameraTransform();

    public virtual void CameraUpdate()
    {
    }
}
