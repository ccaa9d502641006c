// TODO: the run issue writes the behaviour
using UnityEngine;

public class PlayerAnimationEvents : MonoBehaviour
{
}
