/*
 * The calls a boss answers for the runner: creation and teardown, being attacked or targeted by
 * projectiles, pausing, and the next track difficulties.
 */
using UnityEngine;

public interface BossInterface
{
    void OnCreation(GameEndlessRunner runner);
    void OnDestruction();
    bool CanBeAttacked(int playerLane);
    float CurrentHealthPercentage();
    Transform GetProjectileTargetTransform();
    void OnBecomeProjectileTarget();
    void OnHitByProjectile(Projectile projectile);
    void ToggleDJMode(bool djModeOn);
    void OnPause(bool pause);
    TrackChunkDifficulty NextDifficulty();
    TrackChunkDifficulty NextDifficultyLoop2();
}
