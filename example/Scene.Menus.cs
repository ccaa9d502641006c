// The scene, part 4: the sub-screens the title screen opens (costume select, builder, movie menu,
// toy viewer, promo) and their backgrounds, registered under "UI/" + name.
using UnityEngine;

public static partial class Scene
{
    static void BuildMenus()
    {
    }
}
