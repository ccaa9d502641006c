using UnityEngine;

// Lets the character's animation events play sounds (footsteps, swooshes).
public class PlayAudio : MonoBehaviour
{
    public void Play(string audioID)
    {
        AudioController.Play(audioID);
    }
}
