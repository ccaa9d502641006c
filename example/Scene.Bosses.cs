// The scene, part 3: the bosses (their prefabs and the boss database's entries) and the HUD's boss
// parts the run left unset.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Replaces the database's boss list with Joker then Penguin, adding each one's intro popup to
    /// the HUD along the way. It then creates only the HUD boss parts that are still null, so any
    /// part already set is kept.
    /// </summary>
    static void BuildBosses()
    {
        // Boss adds to this list, so the list must exist before the initialiser below calls Boss.
        if (hud.introData == null)
            hud.introData = new List<BossIntroData>();
        bossDatabase.bosses = new List<BossDatabase.BossData>
        {
            Boss(BossDatabase.Type.Joker, "Joker", JokerPrefab()),
            Boss(BossDatabase.Type.Penguin, "Penguin", PenguinPrefab()),
        };

        // The health node comes first because the fill and the icon are created under it. If the
        // node was already set, any new fill or icon goes under that node.
        if (hud.bossHealthNode == null)
        {
            hud.bossHealthNode = Obj("BossHealth", hud.gameObject, false);
            Label(hud.bossHealthNode, "Label", "BOSS");
        }
        if (hud.bossProgressBarFillNode == null)
            hud.bossProgressBarFillNode = Obj("Fill", hud.bossHealthNode);
        if (hud.bossProgressBarAnimator == null)
            hud.bossProgressBarAnimator = Anim(hud.bossProgressBarFillNode);
        if (hud.bossIcon == null)
            hud.bossIcon = Make<Image>("Icon", hud.bossHealthNode);
        if (hud.victoryNode == null)
        {
            hud.victoryNode = Obj("Victory", hud.gameObject, false);
            Label(hud.victoryNode, "Label", "VICTORY");
        }
        // The check stops a victory node that already has the responder from getting a second
        // responder and animator setup.
        if (hud.victoryNode.GetComponent<HUDBossIntroAnimationResponder>() == null)
            BossPopup(hud.victoryNode);
    }

    // The HUD's intro for the boss (its "On" state resumes the track, then hides itself) and its entry.
    static BossDatabase.BossData Boss(BossDatabase.Type type, string name, GameObject prefab)
    {
        GameObject intro = Obj(name + "Intro", hud.gameObject, false);
        // The label is the name in capitals, so "Joker" gives "JOKER".
        Label(intro, "Label", name.ToUpperInvariant());
        hud.introData.Add(new BossIntroData { bossType = type, uiParentNode = BossPopup(intro) });
        Sprite icon = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        return new BossDatabase.BossData { type = type, displayName = name, displayIcon = icon, prefab = prefab };
    }

    static GameObject BossPopup(GameObject node)
    {
        Anim(node, "On", "IntroComplete", "On", "DisablePopup");
        // The node is returned so that Boss can store it as the intro entry's parent node.
        node.AddComponent<HUDBossIntroAnimationResponder>().hud = hud;
        return node;
    }

    // A prefab with a blank mesh, or with a particle system for an effect.
    static GameObject BossAsset(string name, bool effect = false)
    {
        GameObject prefab = Prefab(name);
        if (effect)
            prefab.AddComponent<ParticleSystem>();
        else
            Mesh("Mesh", prefab);
        return prefab;
    }

    /// <summary>
    /// Joker's animator sits on a child with a responder that points back to the boss, so the hit,
    /// defeat and attack events reach the boss.
    /// </summary>
    static GameObject JokerPrefab()
    {
        GameObject prefab = BossAsset("Joker");
        BossJoker joker = prefab.AddComponent<BossJoker>();
        joker.despawnTimer = 2.0f;
        GameObject art = Obj("Animator", prefab);
        art.AddComponent<BossJokerAnimationResponder>().joker = joker;
        joker.animator = Anim(art, "Hit", "HitAnimationComplete", "Defeated", "DeathAnimationStartFall");
        string[] attack = { "ThrowBomb1", "ThrowBomb2", "ThrowBomb3", "AttackAnimationComplete" };
        // The attack's four events fall at one to four times AnimationTime. If AnimationTime were
        // 0.5, the bombs would come at 0.5, 1 and 1.5 s and the completion at 2 s.
        for (int i = 0; i < attack.Length; i++)
            joker.animator.AddEvent("Attack", attack[i], AnimationTime * (i + 1));

        GameObject pop = BossAsset("BalloonPop", true);
        joker.balloons = new List<BalloonData>();
        // All six balloons share one pop effect prefab, each with its own mesh and effect parent.
        for (int i = 1; i <= 6; i++)
            joker.balloons.Add(new BalloonData { meshNode = Mesh("Balloon" + i, prefab), pfxParentNode = Obj("BalloonPFX" + i, prefab), pfxPrefab = pop });

        // Three bombs a volley in two lanes, one lane left free; distances add to Joker's z.
        joker.bombPatterns = new List<BombPattern>();
        foreach (int[] lanes in new[] { new[] { 0, 1, 0 }, new[] { 2, 1, 2 }, new[] { 0, 2, 0 } })
        {
            var pattern = new BombPattern { locations = new List<BombLocation>() };
            // The first pattern puts bombs in lane 0 at 6, lane 1 at 9 and lane 0 again at 12,
            // leaving lane 2 free.
            for (int i = 0; i < 3; i++)
                pattern.locations.Add(new BombLocation { laneIndex = lanes[i], distance = 6.0f + 3.0f * i });
            joker.bombPatterns.Add(pattern);
        }
        joker.bombPrefab = BossAsset("JokerBomb");
        joker.bombExplosionPrefab = BossAsset("JokerBombExplosion", true);
        joker.bombTargetPrefab = BossAsset("JokerBombTarget");
        joker.bombLaunchPositionLeft = Obj("LaunchLeft", prefab);
        // The two launch points mirror each other, one unit to either side of the boss.
        joker.bombLaunchPositionLeft.transform.localPosition = new Vector3(1.0f, 0.0f, 0.0f);
        joker.bombLaunchPositionRight = Obj("LaunchRight", prefab);
        joker.bombLaunchPositionRight.transform.localPosition = new Vector3(-1.0f, 0.0f, 0.0f);
        joker.shieldNode = Mesh("Shield", prefab);
        joker.damagePFXPrefab = BossAsset("JokerDamage", true);
        joker.damagePFXParentNode = Obj("DamagePFX", prefab);
        joker.nextDifficulty = TrackChunkDifficulty.Round2_Batcave_Intro;
        joker.nextDifficulty2 = TrackChunkDifficulty.Gotham_Intro;
        return prefab;
    }

    /// <summary>
    /// Penguin's Attack state sends ThrowObject, and its throw ends at twice AnimationTime.
    /// </summary>
    static GameObject PenguinPrefab()
    {
        GameObject prefab = BossAsset("Penguin");
        BossPenguin penguin = prefab.AddComponent<BossPenguin>();
        GameObject art = Obj("Animator", prefab);
        art.AddComponent<BossPenguinAnimationResponder>().penguin = penguin;
        penguin.animator = Anim(art, "Attack", "ThrowObject");
        penguin.animator.AddEvent("Attack", "ThrowAnimationComplete", 2 * AnimationTime);
        // A swipe ends when the lane change has moved him across.
        penguin.animator.AddEvent("SwipeLeft", "LaneSwapComplete", penguin.laneChangeTime);
        // Both swipe events read laneChangeTime right after AddComponent, so they use the value
        // BossPenguin starts with. Setting it later does not move them.
        penguin.animator.AddEvent("SwipeRight", "LaneSwapComplete", penguin.laneChangeTime);
        penguin.throwLaunchNode = Obj("ThrowLaunch", prefab);
        penguin.throwLaunchNode.transform.localPosition = new Vector3(0.0f, 2.0f, 0.0f);
        penguin.shield = Mesh("Shield", prefab);
        penguin.damagePFXPrefab = BossAsset("PenguinDamage", true);
        penguin.damagePFXParentNode = Obj("DamagePFX", prefab);

        // The minion is its own prefab held by the penguin, with art, an animator on its root, and
        // separate damage and destruction effects.
        GameObject minionPrefab = Prefab("PenguinMinion");
        BossPenguinMinion minion = minionPrefab.AddComponent<BossPenguinMinion>();
        minion.artContainer = Mesh("Art", minionPrefab);
        minion.animator = minionPrefab.AddComponent<Animator>();
        minion.damagePFXPrefab = BossAsset("MinionDamage", true);
        minion.destructionPFXPrefab = BossAsset("MinionDestruction", true);
        penguin.minionPrefab = minionPrefab;
        // A stud, as the run's kits hold them.
        penguin.coinPrefab = BossAsset("PenguinCoin");
        // The coin is marked with the same stud pickup type that the track's stud items use.
        penguin.coinPrefab.AddComponent<OnTrackPickup>().type = OnTrackPickup.PickupType.Stud;

        penguin.nextDifficulty = TrackChunkDifficulty.Arkham_Intro;
        // Both of Penguin's next difficulties are Arkham_Intro.
        penguin.nextDifficulty2 = TrackChunkDifficulty.Arkham_Intro;
        return prefab;
    }
}
