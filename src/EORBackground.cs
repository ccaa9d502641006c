/*
 * Holds the animator and the holders EOR fills with the character and reward models.
 */
using UnityEngine;

public class EORBackground : MonoBehaviour
{
    public Animator animator;
    public GameObject characterHolder;
    public GameObject rewardHolderChassis;
    public GameObject rewardHolderHood;
    public GameObject rewardHolderWeapon;
    public GameObject rewardHolderWheel;
}
