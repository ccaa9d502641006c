/*
 * Exposes two public methods that show or hide the assigned cape GameObject.
 */
using UnityEngine;

public class BatmanCapeTurnOffRocket : MonoBehaviour
{
    public GameObject capeToTurnOff;
    
    public void TurnOnRocketCape()
    {
        capeToTurnOff.SetActive(true);
    }

    public void TurnOffRocketCape()
    {
        capeToTurnOff.SetActive(false);
    }
}
