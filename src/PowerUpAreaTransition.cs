using UnityEngine;

// Carries GameEndlessRunner's area transition: fade out, the cutscene, fade out again, then the new
// track. The player stands still and may not move meanwhile.
public class PowerUpAreaTransition : PowerUp
{
    public float cutsceneDuration = 2.0f;

    private Player player;
    private float cutsceneRemaining;

    void Awake()
    {
        player = GetComponent<Player>();
        type = PowerUpType.AreaTransition;
        flags = Flags.None;
        speedMultiplier = 0.0f;
    }

    public override void Begin()
    {
        isActive = true;
        FullScreenFadeOut.Show(player.endlessRunner.OnAreaTransitionFirstFadeOutCompleted);
    }

    public void OnFirstFadeOutCompleted()
    {
        cutsceneRemaining = cutsceneDuration;
    }

    void Update()
    {
        if (cutsceneRemaining > 0.0f)
        {
            cutsceneRemaining -= Track.deltaTime;
            if (cutsceneRemaining <= 0.0f)
            {
                FullScreenFadeOut.Show(player.endlessRunner.OnAreaTransitionSecondFadeOutCompleted);
            }
        }
    }

    public void OnSecondFadeOutCompleted()
    {
        End();
    }
}
