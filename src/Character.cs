// TODO: the run issue writes the behaviour
using UnityEngine;

public class Character : MonoBehaviour
{
    public Animator animator;
}
