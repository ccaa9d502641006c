// TODO: the run issue writes the behaviour
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public enum SwipeDirection
    {
        Up,
        Down,
        Left,
        Right
    }
}
