/*
 * Shows a particle shield on the player for a duration taken from GameData at each Begin. Awake
 * creates the effect hidden under this object. Begin moves it onto the character and starts a
 * looping sound. Update counts down, starts a warning effect in the last three seconds and calls
 * End at zero. End hides the effect, moves it back and swaps the loop for an ending sound.
 */
using UnityEngine;

public class PowerUpShield : PowerUp
{
    public GameObject shieldPFXPrefab;
    private GameObject shieldPFXInstance;

    private GameObject shieldEndingNode;

    private float shieldRemaining;

    private Player player;

    // Use this for initialization
    void Awake()
    {
        player = GetComponent<Player>();

        shieldPFXInstance = GameObject.Instantiate(shieldPFXPrefab);
        shieldPFXInstance.transform.SetParent(transform, false);
        shieldPFXInstance.SetActive(false);

        shieldEndingNode = UnityUtil.FindChild(shieldPFXInstance.transform, "PFX_Shield_Timer");

        isActive = false;
        speedMultiplier = 1.0f;
        type = PowerUpType.Shield;
    }

    #region PowerUpInterface

    public override void Begin()
    {
        isActive = true;

        shieldRemaining = GameData.CalculatePlayerShieldDuration();

        shieldPFXInstance.transform.SetParent(player.character.transform, false);
        shieldPFXInstance.SetActive(true);
        shieldEndingNode.SetActive(false);

        AudioController.Play("Powerup_Shield_Loop");
    }

    public override void End()
    {
        if (isActive)
        {
            isActive = false;

            shieldPFXInstance.SetActive(false);
            // Puts the effect back under the player's root, where it stays hidden until the next
            // Begin moves it onto the character again.
            shieldPFXInstance.transform.SetParent(player.transform, false);
            shieldEndingNode.SetActive(false);

            AudioController.Stop("Powerup_Shield_Loop");
            AudioController.Play("Powerup_Shield_End");
        }
    }

    public override bool CanActivate(PowerUpType type)
    {
        return type == PowerUpType.AreaTransition ||
                type == PowerUpType.Miscellaneous ||
                type == PowerUpType.GrappleBeam ||
                type == PowerUpType.Vehicle;
    }

    #endregion

    public void Update()
    {
        if (isActive)
        {
            shieldRemaining -= Track.deltaTime;

            // The activeSelf check starts the warning only once per shield. Clear before Play
            // restarts the particles from empty.
            if (shieldRemaining <= 3.0f && !shieldEndingNode.activeSelf)
            {
                shieldEndingNode.SetActive(true);

                ParticleSystem ps = shieldEndingNode.GetComponent<ParticleSystem>();

                ps.Clear();
                ps.Play();

            }

            if (shieldRemaining <= 0.0f)
            {
                End();
            }
        }
    }
}
