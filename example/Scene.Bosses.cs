// The scene, part 3: the bosses (their prefabs and the boss database's entries).
using UnityEngine;

public static partial class Scene
{
    static void BuildBosses()
    {
    }
}
