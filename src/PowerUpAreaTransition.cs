// TODO: the run issue writes the behaviour
using UnityEngine;

public class PowerUpAreaTransition : PowerUp
{
    public void OnFirstFadeOutCompleted()
    {
    }

    public void OnSecondFadeOutCompleted()
    {
    }
}
