// The scene, part 2: the run (the game object, its camera, the player and track prefabs) and the
// run's screens (HUD, pause menu, end of round, DJ mode, tutorials, grapple prompt).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
    static void BuildRun()
    {
        runner.titleScreen = titleScreen;
        runner.djMode = djMode;
        runner.eor = eor;
        runner.hud = hud;
        runner.pauseMenu = pauseMenu;
        djMode.titleScreen = titleScreen;

        GameObject camera = Obj("GameCamera", runner.gameObject);
        camera.AddComponent<Camera>();
        runner.followCamera = camera.AddComponent<FollowCameraController>();
        runner.followCamera.profiles = new List<FollowCameraController.CameraProfile>
        {
            new FollowCameraController.CameraProfile { type = CameraProfileType.Character, distance = -6, height = 3, fovDegrees = 60 },
        };
        runner.followCamera.shakeProfiles = new List<CameraShake>();

        GameObject player = Prefab("Player");
        player.AddComponent<Player>();
        runner.playerPrefab = player;
        GameObject track = Prefab("Track");
        track.AddComponent<Track>();
        runner.trackPrefab = track;
    }
}
