/*
 * Checks the rules behind the jobs one at a time, mostly by calling SaveManager, GiftManager,
 * AdManager, SocialManager or the level's spawn methods directly. ActiveTemplates and Spawn
 * observe the course: Spawn compares the active templates before and after an exit point is
 * reached and names the tier of the one new template. CameraStep measures the camera's x movement
 * over a single frame. Facts that preset saved values call SaveManager.Initialise before Start or
 * Load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void SavesStartWithDefaultsAndKeepValuesReadBackFromTheFile()
    {
        SaveManager.Initialise();
        // A fresh save has best, coins and sessions at 0 and the shop string 2; Start grows the
        // string to the items' count.
        Assert.Equal((0, 0, 0, "2"), (SaveManager.BestScore, SaveManager.Coins, SaveManager.Sessions, SaveManager.ShopData));
        Assert.True(SaveManager.AudioEnabled);
        Assert.False(SaveManager.NoAdsPurchased || SaveManager.TutorialPlayed);
        SaveManager.BestScore = 12;
        SaveManager.AudioEnabled = false;
        SaveManager.ShopData = "120";
        // Reloading and initialising again read the values back, so these checks pass only if the
        // setters wrote them out.
        PlayerPrefs.Reload();
        SaveManager.Initialise();
        Assert.Equal((12, "120"), (SaveManager.BestScore, SaveManager.ShopData));
        Assert.False(SaveManager.AudioEnabled);
    }

    [Fact]
    public void GiftsComeAtSessions3_5_10_15AndEvery15th()
    {
        SaveManager.Initialise();
        var gifts = new List<int>();
        // Worked through: of sessions 1 to 46, only 3, 5, 10, 15, 30 and 45 give a gift, so 20 and
        // 25 do not. The loop runs to 46 to take in 45.
        for (int s = 1; s <= 46; s++)
        {
            SaveManager.Sessions = s;
            if (GiftManager.CanGiveGift()) gifts.Add(s);
        }
        Assert.Equal(new[] { 3, 5, 10, 15, 30, 45 }, gifts);
    }

    [Fact]
    public void VideoEveryThirdAskInterstitialEveryFifthAndNoneOnceNoAdsIsBought()
    {
        SaveManager.Initialise();
        AdManager.Initialize();
        Assert.Equal(new[] { false, false, true, false, false, true }, Enumerable.Range(0, 6).Select(_ => AdManager.CanShowVideoAd()));
        Assert.Equal(new[] { false, false, false, false, true }, Enumerable.Range(0, 5).Select(_ => AdManager.CanShowInterstitialAd()));
        AdManager.ShowInterstitialAd();
        Assert.False(AdManager.CanShowInterstitialAd());
        // After HideAds no interstitial ask succeeds; with NoAdsPurchased saved before Start there
        // is no banner and no interstitial either.
        AdManager.HideAds();
        Assert.DoesNotContain(true, Enumerable.Range(0, 10).Select(_ => AdManager.CanShowInterstitialAd()));

        SaveManager.NoAdsPurchased = true;
        Start();
        Do("wait 1.5");
        Assert.DoesNotContain("banner shown", Output);
        Assert.DoesNotContain(true, Enumerable.Range(0, 10).Select(_ => AdManager.CanShowInterstitialAd()));
    }

    /// <summary>
    /// Yields the LevelTemplate of each active child of the four tiers; void templates are left
    /// out.
    /// </summary>
    IEnumerable<LevelTemplate> ActiveTemplates()
    {
        foreach (Transform tier in new[] { scene.level.easyLevels, scene.level.mediumLevels, scene.level.hardLevels, scene.level.impossibleLevels })
            foreach (Transform t in tier)
                if (t.gameObject.activeSelf) yield return t.GetComponent<LevelTemplate>();
    }

    /// <summary>
    /// Single throws unless exactly one template turned active, so each call also checks that
    /// exactly one template spawned.
    /// </summary>
    string Spawn()
    {
        var before = ActiveTemplates().ToList();
        scene.level.ExitPointReached();
        return ActiveTemplates().Except(before).Single().transform.parent.name;
    }

    [Fact]
    public void CourseGoesThroughTheTiersAndSwapsTexturesAndParticleColours()
    {
        Start();
        Do("click play");
        Material blocks = scene.level.blockRenderer.sharedMaterial;
        // Worked through: spawns 1 to 6 come from Easy, Medium, Medium, Hard, Hard and Impossible.
        // A second after Medium, the blocks have blended fully to a new overlay and the particles
        // have changed colour.
        Assert.Equal(new[] { "Easy", "Medium", "Medium" }, new[] { Spawn(), Spawn(), Spawn() });
        Engine.Run(1f);
        Assert.Equal(1f, blocks.GetFloat("_Blend"));
        Assert.NotEqual(scene.level.blockTextures[0], blocks.GetTexture("_OverlayTexture"));
        Assert.NotEqual((Color)scene.level.particleColours[0], scene.level.levelParticleSystem.startColor);
        Assert.Equal(new[] { "Hard", "Hard", "Impossible" }, new[] { Spawn(), Spawn(), Spawn() });
        Engine.Run(1f);
        Assert.Equal(0f, blocks.GetFloat("_Blend"));
        // After six spawns four templates are active, none of them Easy.
        Assert.Equal(4, ActiveTemplates().Count());
        Assert.DoesNotContain(ActiveTemplates(), t => t.transform.parent == scene.level.easyLevels);
    }

    [Fact]
    public void RetiredTemplatesOfTheCurrentTierGoBackToThePool()
    {
        Load();
        // Moving all medium and hard templates under the easy tier and pushing the medium
        // threshold to 100 keeps every spawn Easy.
        foreach (Transform tier in new[] { scene.level.mediumLevels, scene.level.hardLevels })
            foreach (Transform t in tier) t.SetParent(scene.level.easyLevels);
        scene.level.spawnMediumAfter = 100;
        Engine.Run(0.5f);
        Do("click play");
        // Seven easy templates last for twelve spawns only if retired ones come back.
        for (int i = 0; i < 10; i++) Assert.Equal("Easy", Spawn());
    }

    [Fact]
    public void RetiredImpossibleTemplatesGoBackToThePoolToo()
    {
        Start();
        Do("click play");
        // Six spawns reach the first Impossible template, as the tier fact shows.
        for (int i = 0; i < 6; i++) Spawn();
        // Six impossible templates last for twelve more spawns only if retired ones come back.
        for (int i = 0; i < 12; i++) Assert.Equal("Impossible", Spawn());
    }

    [Fact]
    public void VoidTemplatesDoNotRepeatUntilAllAreUsed()
    {
        Start();
        var used = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            scene.level.PlaceVoidTemplate();
            foreach (Transform t in scene.level.voidLevels)
                if (t.gameObject.activeSelf) used.Add(t.name);
            scene.level.ClearVoidTemplate();
        }
        Assert.Equal(3, used.Count);
        Assert.NotEqual(used[0], used[1]);
    }

    /// <summary>
    /// The expected steps are speeds divided by 60, so one frame here stands for 1/60 s: 0.5 / 60
    /// is the scroll and 2 / 60 the chase.
    /// </summary>
    float CameraStep()
    {
        float x = scene.cameraManager.transform.position.x;
        Engine.Frame();
        return scene.cameraManager.transform.position.x - x;
    }

    [Fact]
    public void CameraChasesAPlayerTooFarAheadThenScrollsAndStops()
    {
        Start();
        Do("click play");
        Assert.Equal(0.5f / 60, CameraStep(), 4);
        // A player two cells ahead makes the camera chase. Two seconds later it scrolls again, and
        // 1.5 s after StopCamera it stands still.
        scene.player.transform.position = new Vector3(2, 1, 2);
        Engine.Frame();
        Assert.Equal(2f / 60, CameraStep(), 4);
        Do("wait 2");
        Assert.Equal(0.5f / 60, CameraStep(), 4);
        scene.cameraManager.StopCamera();
        Do("wait 1.5");
        Assert.Equal(0f, CameraStep());
    }

    [Fact]
    public void BlockedHopsTurnWhereTheOtherWayIsOpen()
    {
        Start();
        Do("click play");
        // With forward blocked and left open, a hops left to x = -1. After Restart, with right
        // blocked and backward open, d hops back to z = -1.
        scene.player.UpdatePossiblePath("Forward", false);
        scene.player.UpdatePossiblePath("Left", true);
        Do("a");
        Assert.Equal((-1f, 0f), (PlayerAt.x, PlayerAt.z));
        Restart();
        Do("click play");
        scene.player.UpdatePossiblePath("Right", false);
        scene.player.UpdatePossiblePath("Backward", true);
        Do("d");
        Assert.Equal((0f, -1f), (PlayerAt.x, PlayerAt.z));
    }

    [Fact]
    public void ShopDataGrowsToTheItemsOrIsResetWhenLonger()
    {
        SaveManager.Initialise();
        // Worked through: "12" is shorter than the three items, so it is padded to "120" and skin
        // 1 is worn. "21011" is longer, so it is reset to "200".
        SaveManager.ShopData = "12";
        Start();
        Assert.Equal("120", SaveManager.ShopData);
        Assert.Equal("Skin 1", scene.player.meshFilter.mesh.name);
        SaveManager.ShopData = "21011";
        Restart();
        Assert.Equal("200", SaveManager.ShopData);
    }

    [Fact]
    public void AShopItemLeavingTheZoneIsBackAtItsScaleAndSize()
    {
        Start();
        Do("click shop");
        // The second item grows to scale 1.3 in the centre and returns to scale 1 and its old size
        // when dragged out.
        var item = (RectTransform)scene.shop.container.GetChild(1);
        Vector2 size = item.sizeDelta;
        Do("drag -300");
        Assert.Equal(1.3f, item.localScale.x, 2);
        Do("drag 300");
        Assert.Equal((1f, 1f), (item.localScale.x, item.localScale.y));
        Assert.Equal(size, item.sizeDelta);
    }

    [Fact]
    public void AchievementProgressIsReportedOnlyWhenItRisesUntilComplete()
    {
        Start();
        // Worked through: 5 reports 50%, and a second 5 reports nothing. 10 reports 100%, and 20
        // after completion reports nothing.
        int Reports() => Output.Split("achievement score_10 at").Length - 1;
        SocialManager.ReportAchievement(Achievement.Type.score, 5);
        Assert.Contains("achievement score_10 at 50%", Output);
        SocialManager.ReportAchievement(Achievement.Type.score, 5);
        Assert.Equal(1, Reports());
        SocialManager.ReportAchievement(Achievement.Type.score, 10);
        Assert.Equal(2, Reports());
        SocialManager.ReportAchievement(Achievement.Type.score, 20);
        Assert.Equal(2, Reports());
        Assert.True(scene.achievements.GetChild(0).GetComponent<Achievement>().completed);
    }

    [Fact]
    public void ATutorialFallOrCrushPutsThePlayerBackAtTheLastTriggerer()
    {
        Start(firstRun: true);
        // Worked through: the first a reaches (-2, 1, -1) and triggers hint 2. After the second a,
        // the player is back there two seconds later. A crush puts them there too, so d lands on
        // (-1, 1, -1).
        Do("click play", "wait 2", "a", "a", "wait 2");
        Assert.Equal(new Vector3(-2, 1, -1), PlayerAt);
        Assert.Contains("TutorialText2", Screen);
        Meet(Object.FindObjectOfType(typeof(Pyramid)) as Pyramid);
        Do("wait 0.5", "d");
        Assert.True(scene.player.GetComponent<Renderer>().enabled);
        Assert.Equal(new Vector3(-1, 1, -1), PlayerAt);
    }

    [Fact]
    public void HintsHideAfterThreeMovesEachWayAndSkipAPlayerWhoScored6()
    {
        Start();
        Do("click play");
        // Three presses each way, one per frame, hide the hints. A later run after a best of at
        // least 6 starts without them.
        foreach (KeyCode k in new[] { KeyCode.A, KeyCode.D, KeyCode.A, KeyCode.D, KeyCode.A, KeyCode.D })
        {
            Engine.PressKey(k);
            Engine.Frame();
        }
        Engine.Run(0.6f);
        Assert.False(scene.tutorial.tutorialUI.activeSelf);
        Do("d", "a", "d", "a", "d", "a", "wait 3", "click restart", "wait 1", "click play");
        Assert.True(SaveManager.BestScore >= 6);
        Assert.False(scene.tutorial.tutorialUI.activeSelf);
    }

    [Fact]
    public void ObstaclesMoveAsSetAndBlownUpOnesComeBackOnReset()
    {
        Start();
        LevelTemplate template = Activate(scene.level.impossibleLevels, Vector3.zero);
        Transform objects = template.levelObjectsContainer;
        Transform jumping = objects.FindChild("jumping"), rolling = objects.FindChild("rolling"), stomper = objects.FindChild("stomper");
        Vector3 j0 = jumping.position, r0 = rolling.position, s0 = stomper.position;
        // Worked through: after 0.75 s the rolling obstacle is one cell forward. After 1.6 s in
        // all, the jumping one is one cell forward and the stomper has risen more than 1.9.
        Engine.Run(0.75f);
        Assert.Equal(r0 + Vector3.forward, rolling.position);
        Engine.Run(0.85f);
        Assert.Equal(j0 + Vector3.forward, jumping.position);
        Assert.True(stomper.position.y > s0.y + 1.9f);
        jumping.GetComponent<LevelObject>().BlowUp();
        Assert.False(jumping.GetComponent<Renderer>().enabled);
        // ResetTemplate restores the blown-up obstacle's place, renderer and collider, and turns
        // the template off.
        template.ResetTemplate();
        Assert.Equal(j0, jumping.position);
        Assert.True(jumping.GetComponent<Renderer>().enabled && jumping.GetComponent<Collider>().enabled);
        Assert.False(template.gameObject.activeSelf);
    }

    [Fact]
    public void SpikesRiseAndFallWhileTheirTemplateRuns()
    {
        Start();
        LevelTemplate template = Activate(scene.level.mediumLevels, Vector3.zero);
        Transform spike = template.levelObjectsContainer.FindChild("spike");
        float y = spike.position.y;
        // The spike is 0.8 higher after 0.5 s and back at its start after 1.5 s in all.
        Engine.Run(0.5f);
        Assert.Equal(y + 0.8f, spike.position.y, 3);
        Engine.Run(1f);
        Assert.Equal(y, spike.position.y, 3);
    }
}
