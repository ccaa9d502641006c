/*
 * Makes the player's character mesh blink for a fixed time. Begin finds the mesh and starts a
 * countdown, Update works out visibility from the elapsed time each frame, and End shows the mesh
 * again.
 */
using UnityEngine;

public class PowerUpInvincibilityFlash : PowerUp
{
    public float totalDuration = 3.0f;
    public float flashInterval = 0.2f;

    Player player;
    GameObject playerCharacterMesh;

    public bool currentlyVisible;
    public float remaining;

    // Use this for initialization
    void Awake()
    {
        isActive = false;
        speedMultiplier = 1.0f;
        type = PowerUpType.Invincibility;
    }

    #region PowerUpInterface

    public override void Begin()
    {
        isActive = true;

        remaining = totalDuration;


        player = GetComponent<Player>();

        playerCharacterMesh = player.character.animator.transform.GetChild(0).gameObject;

    }

    public override void End()
    {
        if (isActive)
        {
            playerCharacterMesh.SetActive(true);
            isActive = false;
        }
    }

    public override bool CanActivate(PowerUpType type)
    {
        return true;
    }

    #endregion


    private void Update()
    {
        if (!isActive) return;

        remaining -= Track.deltaTime;

        if (remaining <= 0.0f)
        {
            End();
            return;
        }

        // The elapsed time divided by the interval picks the step, and even steps show the mesh.
        // With 3.0 and 0.2, remaining 2.5 gives step 2 (visible) and remaining 2.7 gives step 1
        // (hidden).
        int step = (int)((totalDuration - remaining) / flashInterval);

        playerCharacterMesh.SetActive(step % 2 == 0);
    }


}
