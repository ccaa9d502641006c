/*
 * Checks translation and camera shake by themselves: the device locale picks the language, and a
 * shake moves then settles back to zero offset.
 */
using UnityEngine;
using Xunit;

// The first commit's code on the engine stand-in: translation and camera shake.
public class BuildTests
{
    [Fact]
    public void LocManagerPicksTheDeviceLanguageAndTranslates()
    {
        // Starts the scene with a French device locale.
        TestScene.Start("fr_FR");

        Assert.Equal(LocManager.Languages.French, LocManager.Instance.CurrentLanguage);
        Assert.Equal("Français", LocManager.CurrentLanguageName());
        Assert.Equal("RÉCOMPENSE", LocManager.Translate("REWARD"));
        Assert.Equal("Bande-annonce 2", LocManager.BuildString("Trailer {number}", 2));
        // A key missing from the table comes back unchanged.
        Assert.Equal("not in the table", LocManager.Translate("not in the table"));
        // Passing a language overrides the current one for a single call.
        Assert.Equal("REWARD", LocManager.Translate("REWARD", LocManager.Languages.English));
    }

    [Fact]
    public void CameraShakeMovesAtItsSpeedAndSettlesAfterItsDuration()
    {
        var shake = new CameraShake { speed = 10.0f, magnitude = 1.0f, duration = 0.5f };
        shake.Start();

        shake.Update(0.01f);
        shake.Update(0.05f);
        // After 0.06 seconds at speed 10, the offset has a magnitude of 0.5.
        Assert.Equal(0.5f, shake.offset.magnitude, 3);

        for (int i = 0; i < 30; i++)
            shake.Update(0.05f);
        Assert.Equal(Vector3.zero, shake.offset);
    }
}
