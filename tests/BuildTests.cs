using UnityEngine;
using Xunit;

// The first commit's code on the engine stand-in: translation, camera shake, the fade's
// animation event, instantiation and deferred destruction.
public class BuildTests
{
    [Fact]
    public void LocManagerPicksTheDeviceLanguageAndTranslates()
    {
        TestScene.Start("fr_FR");

        Assert.Equal(LocManager.Languages.French, LocManager.Instance.CurrentLanguage);
        Assert.Equal("Français", LocManager.CurrentLanguageName());
        Assert.Equal("RÉCOMPENSE", LocManager.Translate("REWARD"));
        Assert.Equal("Bande-annonce 2", LocManager.BuildString("Trailer {number}", 2));
        Assert.Equal("not in the table", LocManager.Translate("not in the table"));
        Assert.Equal("REWARD", LocManager.Translate("REWARD", LocManager.Languages.English));
    }

    [Fact]
    public void CameraShakeMovesAtItsSpeedAndSettlesAfterItsDuration()
    {
        var shake = new CameraShake { speed = 10.0f, magnitude = 1.0f, duration = 0.5f };
        shake.Start();

        shake.Update(0.01f);
        shake.Update(0.05f);
        Assert.Equal(0.5f, shake.offset.magnitude, 3);

        for (int i = 0; i < 30; i++)
            shake.Update(0.05f);
        Assert.Equal(Vector3.zero, shake.offset);
    }

    [Fact]
    public void FadeCallbackRunsOnTheAnimationEvent()
    {
        TestScene.Start();
        bool faded = false;

        FullScreenFadeOut.Show(() => faded = true);
        Program.Frames(2);
        Assert.False(faded);
        Program.Frames(8);
        Assert.True(faded);
    }

    [Fact]
    public void InstantiatedRowPointsAtItsOwnChildrenAndIsGoneAfterDestroy()
    {
        TestScene.Start();
        StoreScreen store = Object.FindObjectOfType<LegoBatmanUI>().store;

        GameObject row = Object.Instantiate(store.characterUpgradePrefab);
        StoreItemUpgradeCharacter item = row.GetComponent<StoreItemUpgradeCharacter>();
        Assert.Same(row.transform, item.upgradeLevels[0].transform.parent.parent);
        Assert.NotSame(store.characterUpgradePrefab.GetComponent<StoreItemUpgradeCharacter>().upgradeLevels[0], item.upgradeLevels[0]);

        Object.Destroy(row);
        Assert.True(row != null);
        Program.Frames(1);
        Assert.True(row == null);
        Assert.False(item);
    }
}
