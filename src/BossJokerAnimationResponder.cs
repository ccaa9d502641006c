/*
 * Relays animator events to the linked BossJoker: completion and fall signals go to its matching
 * handlers, and each ThrowBomb method launches one bomb from its current set by index.
 */
using UnityEngine;

public class BossJokerAnimationResponder : MonoBehaviour
{
    public BossJoker joker;

    public void AttackAnimationComplete()
    {
        joker.OnAttackAnimationComplete();
    }

    public void DeathAnimationStartFall()
    {
        joker.OnDeathAnimationStartFall();
    }

    public void LaneChangeAnimationComplete()
    {
        joker.OnLaneChangeAnimationComplete();
    }

    public void HitAnimationComplete()
    {
        joker.OnHitAnimationComplete();
    }

    /// <summary>
    /// The index must be below the chosen pattern's location count; even indices throw from the
    /// right hand, odd ones from the left.
    /// </summary>
    public void ThrowBomb1()
    {
        joker.OnAttackAnimationEvent(0);
    }

    public void ThrowBomb2()
    {
        joker.OnAttackAnimationEvent(1);
    }

    public void ThrowBomb3()
    {
        joker.OnAttackAnimationEvent(2);
    }
}
