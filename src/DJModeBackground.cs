/*
 * Holds the animators that DJMode takes from it in Launch.
 */
using UnityEngine;

public class DJModeBackground : MonoBehaviour
{
    public Animator cameraAnimator;
    public Animator cameraAnimatorShake;
    public Animator characterAnimator;
}
