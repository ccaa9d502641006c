// TODO: the front-end issue writes the behaviour
using UnityEngine;

public class Builder : MonoBehaviour
{
    public void Launch(TitleScreen titleScreen)
    {
    }

    public void Launch(CostumeSelect costumeSelect)
    {
    }

    public void EquipVehiclePart(VehiclePart part)
    {
    }

    public void ReturnFromStore()
    {
    }

    public static void KillAnimations(GameObject o)
    {
    }

    public static void KillPFX(GameObject o)
    {
    }
}
