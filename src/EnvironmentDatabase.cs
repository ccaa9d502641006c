/*
 * Holds lighting presets for game scenes and UI screens and applies one through the static
 * Trigger, which forwards to the instance that most recently ran Awake. A game environment also
 * shows only its skybox child, and either snaps to its colours or fades to them in Update from the
 * current environment over environmentFadeDuration. A UI environment snaps ambient and fog only.
 * The Cache and Restore helpers save and reapply ambient and fog settings together with any
 * pending fade source.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class EnvironmentDatabase : MonoBehaviour
{
    public enum Type
    {
        Batcave,
        Gotham,
        UI_Builder,
        UI_CostumeSelect,
        UI_DJMode,
        UI_EndOfRound,
        UI_TitleScreen,
        UI_ToyViewer
    }

    [Serializable]
    public class Environment
    {
        public Type type;
        public GameObject skybox;
        public float ambientLightIntensity = 1.0f;
        public Color ambientLightColour;
        public Color gameCameraBackgroundColour;
        public Color keylightColour;
        public Color fogColour;
        public bool isGameEnvironment;
    }

    private static EnvironmentDatabase instance;

    public GameObject skyboxContainer;
    public Light keyLight;
    public Camera gameCamera;
    public List<Environment> environments;

    public float environmentFadeDuration = 5.0f;

    Environment currentEnvironment;
    Environment fadeSource, fadeDestination;
    float fadeTime;

    float cachedAmbientIntensity;
    Color cachedAmbientColour, cachedFogColour;
    Environment cachedFadeSource;

    public void Awake()
    {
        instance = this;
    }

    public void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Blends from fadeSource to fadeDestination. Example: 2.5 s into a 5 s fade gives 0.5,
    /// halfway. Clearing fadeSource at the end stops further updates.
    /// </summary>
    public void Update()
    {
        if (fadeSource == null)
            return;

        fadeTime += Track.deltaTime;

        float blendParam = Mathf.Clamp01(fadeTime / environmentFadeDuration);
        RenderSettings.ambientIntensity = Mathf.Lerp(fadeSource.ambientLightIntensity, fadeDestination.ambientLightIntensity, blendParam);
        RenderSettings.ambientLight = Color.Lerp(fadeSource.ambientLightColour, fadeDestination.ambientLightColour, blendParam);
        RenderSettings.fogColor = Color.Lerp (fadeSource.fogColour, fadeDestination.fogColour, blendParam);
        keyLight.color = Color.Lerp (fadeSource.keylightColour, fadeDestination.keylightColour, blendParam);

        // The camera background is blended only when the fade starts from a game environment.
        if (fadeSource.isGameEnvironment)
        {
            gameCamera.backgroundColor = Color.Lerp (fadeSource.gameCameraBackgroundColour, fadeDestination.gameCameraBackgroundColour, blendParam);
        }

        if (fadeTime >= environmentFadeDuration)
            fadeSource = null;
    }

    public static void Trigger(EnvironmentDatabase.Type type, bool snap)
    {
        if (instance)
        {
            instance.TriggerInternal(type, snap);
        }
    }

    private void TriggerInternal(Type type, bool snap)
    {
        // Every entry of the matching type is applied in list order, and the last match becomes
        // currentEnvironment.
        foreach (Environment env in environments)
        {
            if (env.type != type)
                continue;

            if (env.isGameEnvironment)
            {
                // Enables only the skybox child that is this environment's skybox and disables all
                // the others.
                foreach (Transform child in skyboxContainer.transform)
                {
                    child.gameObject.SetActive(child.gameObject == env.skybox);
                }

                if (snap)
                {
                    RenderSettings.ambientIntensity = env.ambientLightIntensity;
                    RenderSettings.ambientLight = env.ambientLightColour;
                    RenderSettings.fogColor = env.fogColour;
                    keyLight.color = env.keylightColour;
                    gameCamera.backgroundColor = env.gameCameraBackgroundColour;
                    fadeSource = null;
                }
                else
                {
                    // When no environment has been triggered yet, currentEnvironment is null, so
                    // Update has nothing to fade from and leaves the lighting unchanged.
                    fadeSource = currentEnvironment;
                    fadeDestination = env;
                    fadeTime = 0.0f;
                }
            }
            else
            {
                // UI environments leave the key light and camera background as they are, and
                // cancel any running fade.
                RenderSettings.ambientIntensity = env.ambientLightIntensity;
                RenderSettings.ambientLight = env.ambientLightColour;
                RenderSettings.fogColor = env.fogColour;

                fadeSource = null;
            }
            
            currentEnvironment = env;
        }
    }

    /// <summary>
    /// The snapshot covers ambient intensity, ambient colour, fog colour and the fade source only,
    /// not the key light or camera colour.
    /// </summary>
    public static void CacheInterfaceEnvironmentParameters ()
    {
        if (instance != null)
        {
            instance.cachedAmbientIntensity = RenderSettings.ambientIntensity;
            instance.cachedAmbientColour = RenderSettings.ambientLight;
            instance.cachedFogColour = RenderSettings.fogColor;
            instance.cachedFadeSource = instance.fadeSource;
        }
    }

    public static void RestoreEnvironmentParameters ()
    {
        if (instance != null)
        {
            RenderSettings.ambientIntensity = instance.cachedAmbientIntensity;
            RenderSettings.ambientLight = instance.cachedAmbientColour;
            RenderSettings.fogColor = instance.cachedFogColour;
            instance.fadeSource = instance.cachedFadeSource;
        }
    }
}
