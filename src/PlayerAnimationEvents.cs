using UnityEngine;

// Receives the character's animation events for the player that carries it.
public class PlayerAnimationEvents : MonoBehaviour
{
    public void OnDeathAnimationComplete()
    {
        GetComponentInParent<Player>().endlessRunner.EndPlayerDeathSequence();
    }
}
