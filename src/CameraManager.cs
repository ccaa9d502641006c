/*
 * SetController picks the controller. LateUpdate, which runs after the ordinary Update calls, does
 * nothing while that controller is null, inactive or disabled.
 */
using UnityEngine;

// Each frame, runs the active controller and puts its pose onto the controller's camera.
public class CameraManager : MonoSingleton<CameraManager>
{
    private CameraController controller;

    public void SetController(CameraController controller)
    {
        this.controller = controller;
    }

    void LateUpdate()
    {
        if (controller == null || !controller.isActiveAndEnabled)
            return;

        controller.CameraUpdate();

        CameraController.CameraTransform pose = controller.cameraTransform;
        Camera camera = controller.GetComponent<Camera>();
        camera.transform.position = pose.position;
        // The pose's up is perpendicular to forward and comes from a horizontal right axis, so the
        // camera gets no roll.
        camera.transform.rotation = Quaternion.LookRotation(pose.forward, pose.up);
        camera.fieldOfView = pose.fieldOfView;
        camera.nearClipPlane = pose.nearClipPlane;
        camera.farClipPlane = pose.farClipPlane;
    }
}
