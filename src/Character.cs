/*
 * Exposes the character model's Animator, which Player sends its Throw and Death triggers to.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    public Animator animator;
}
