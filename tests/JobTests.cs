using System.Globalization;
using System.IO;
using Heyzap;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job in JOBS.md, through the scene and the start's commands.</summary>
public class JobTests : SceneTest
{
    /// <summary>
    /// Casts the engine's untyped lookup to T, so a null result stays null.
    /// </summary>
    static T Find<T>() where T : Component => (T)Object.FindObjectOfType(typeof(T));

    /// <summary>
    /// One forward hop and three seconds of standing still end the run;
    /// GameOverShowsScoreBestAndCrystalsAndReportsTheBest shows that such a run scores 1.
    /// </summary>
    void DieByFalling() => Do("a", "wait 3");

    [Fact]
    public void StartUpSetsUpSavesAndShowsTheMenuThenABanner()
    {
        Start(firstRun: true);
        Assert.Contains("MenuBest: Best: 0\nMenuCrystals: 0 x", Screen);
        Assert.Contains("Sign-In Successfully", Output);
        // The default shop string 200 has one character per skin: 2 marks the selected skin, 1 a
        // bought one and 0 a locked one, as the shop facts below bear out. Skin 0 is therefore
        // worn.
        Assert.Contains("ShopData=200", File.ReadAllText(prefsFile));
        Assert.Equal("Skin 0", scene.player.meshFilter.mesh.name);
        // The banner is not up at start-up; it comes only after time passes, which the one-second
        // wait supplies.
        Assert.DoesNotContain("banner", Output);
        Do("wait 1");
        Assert.Contains("Ads: banner shown at the bottom", Output);
    }

    [Fact]
    public void FirstPlayRunsTheTutorialPhaseByPhaseIntoTheRun()
    {
        Start(firstRun: true);
        // The two-second wait lets the tutorial take over, placing the player at (-2, 1, -2); each
        // phase then waits for the next hop, alternating a and d.
        Do("click play", "wait 2");
        Assert.Contains("TutorialText1", Screen);
        Assert.Equal(new Vector3(-2, 1, -2), PlayerAt);
        Do("a");
        Assert.Contains("TutorialText2", Screen);
        Do("d");
        Assert.Contains("TutorialText3", Screen);
        Do("a");
        Assert.Contains("TutorialText4", Screen);
        Do("d", "a");
        // The last two hops leave the tutorial on (0, 1, 1), the cell one forward hop reaches in a
        // normal run, and a score of 0 is no longer shown.
        Assert.Equal(new Vector3(0, 1, 1), PlayerAt);
        Assert.DoesNotContain("Score: 0", Screen);
        Assert.True(SaveManager.TutorialPlayed);
    }

    [Fact]
    public void HopsGoForwardAndRightAndCollapseThePlatformsBehind()
    {
        Start();
        Vector3 camera = scene.cameraManager.transform.position;
        // Worked through: from the start at (0, 1, 0), tap left hops forward (+z) to (0, 1, 1),
        // tap right hops right (+x) to (1, 1, 1), and a hops forward to (1, 1, 2). Three hops give
        // a score of 3.
        Do("click play", "tap left");
        Assert.Equal(new Vector3(0, 1, 1), PlayerAt);
        Do("tap right", "a");
        Assert.Equal(new Vector3(1, 1, 2), PlayerAt);
        Assert.Contains("Score: 3", Screen);
        // After one second nothing solid remains under the first landing cell: a ray cast down
        // from (0, 2, 1) over five units hits nothing. By then the camera has moved in +x.
        Do("wait 1");
        Assert.False(Physics.Raycast(new Vector3(0, 2, 1), Vector3.down, out RaycastHit _, 5f));
        Assert.True(scene.cameraManager.transform.position.x > camera.x);
    }

    [Fact]
    public void HintsShowForALowLastScoreAndHideAfterThreeSeconds()
    {
        Start();
        // After a low last score, the hints for both directions show together at play, unlike the
        // first-run tutorial; 3.5 s gives the three-second hide a margin.
        Do("click play");
        Assert.Contains("TutorialText1", Screen);
        Assert.Contains("TutorialText2", Screen);
        Do("wait 3.5");
        Assert.False(scene.tutorial.tutorialUI.activeSelf);
    }

    [Fact]
    public void CrystalsAreCollectedAndSavedAtGameOver()
    {
        Start();
        // One of these hops, to (0, 1, 1) or (1, 1, 1), collects a crystal; the saved count is
        // checked only after the run ends.
        Do("click play", "a", "d");
        Assert.Contains("Sound: CrystalCollect", Output);
        DieByFalling();
        Assert.Equal(1, SaveManager.Coins);
        Assert.Contains("GameOverCrystals: 1 x", Screen);
    }

    [Fact]
    public void PowerUpMakesThePlayerInvincibleAndBlowsObstaclesUp()
    {
        Load();
        // With spawning chance 100 and every Podest power-up removed, only power-ups without a
        // Podest can spawn.
        scene.level.powerupSpawningChance = 100;
        scene.level.powerups.RemoveAll(p => p.GetComponent<Podest>());
        Engine.Run(0.5f);
        // p is the invincibility test key; the four hops after it reach the spawned pick-up.
        Do("click play", "p", "a", "d", "a", "d");
        Assert.True(scene.player.powerUpSlider.activeSelf);
        Assert.Equal(1, SaveManager.Powerup);
        Do("wait 0.5");
        Assert.Contains(scene.player.meshRenderer.material.mainTexture, scene.player.powerUpTextures);
        // The key's 10 s are over, the pick-up's, taken 2 s later, are not.
        for (int i = 0; i < 8; i++) Do("a", "d");
        // Meeting a pyramid while invincible hides the pyramid and leaves the player visible,
        // where an ordinary player is crushed and hidden.
        var pyramid = Find<Pyramid>();
        Meet(pyramid);
        Assert.False(pyramid.GetComponent<Renderer>().enabled);
        Assert.True(scene.player.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void PodestTeleportsIntoTheVoidAndItsPodestBack()
    {
        Load();
        // With the list reversed, the spawned power-up is a Podest, as the teleport checks
        // require.
        scene.level.powerupSpawningChance = 100;
        scene.level.powerups.Reverse();
        Engine.Run(0.5f);
        // The hops a, d, a, d from (0, 1, 0) end on (2, 1, 2); 1.5 s later the player is in the
        // void at (100, 1, 100).
        Do("click play", "a", "d", "a", "d", "wait 1.5");
        Assert.Equal(new Vector3(100, 1, 100), PlayerAt);
        Do("a", "d", "a", "d", "wait 1.5");
        // Four hops in the void and 1.5 s bring the player back to (2, 1, 2), counting one void
        // visit and completing void_visit.
        Assert.Equal(new Vector3(2, 1, 2), PlayerAt);
        Assert.Equal(1, SaveManager.Void);
        Assert.Contains("void_visit at 100%", Output);
    }

    [Fact]
    public void StompsShakeTheCameraAndAnObstacleKillsThePlayer()
    {
        Start();
        Vector3 camera = scene.cameraManager.transform.position;
        // A hard template activated at (-1, 0, -1) stomps within two seconds, logging the sound
        // and shaking the camera off its start position.
        Activate(scene.level.hardLevels, new Vector3(-1, 0, -1));
        Do("wait 2");
        Assert.Contains("Sound: Stomp", Output);
        Assert.NotEqual(camera, scene.cameraManager.transform.position);
        // Two forward hops meet its obstacle: the player is crushed and hidden, and the game-over
        // title appears 1.5 s later.
        Do("click play", "a", "a");
        Assert.Contains("Sound: Crushed", Output);
        Assert.False(scene.player.GetComponent<Renderer>().enabled);
        Do("wait 1.5");
        Assert.Contains("GameOverTitle: Game over", Screen);
    }

    [Fact]
    public void GameOverShowsScoreBestAndCrystalsAndReportsTheBest()
    {
        Start();
        Do("click play");
        DieByFalling();
        // Worked through: the score of 1 beats the saved best of 0. The panel still shows the old
        // best while BestScore is already 1, 1 goes to the leaderboard, and score_10 is reported
        // at 1 / 10 = 10%.
        Assert.Contains("GameOverScore: 1\nGameOverBestLabel: Best\nGameOverBest: 0\nGameOverCrystals: 0 x", Screen);
        Assert.Contains("StandardInfo", Screen);
        Assert.Equal(1, SaveManager.BestScore);
        Assert.Contains("score 1 reported to Leaderboard", Output);
        Assert.Contains("achievement score_10 at 10%", Output);
    }

    [Fact]
    public void GameOverGiftShareAndRestart()
    {
        SaveManager.Initialise();
        // With two saved sessions, this start is the third, a gift session, so game over offers
        // the gift.
        SaveManager.Sessions = 2;
        Start();
        Do("click play");
        DieByFalling();
        // The gift adds 30 crystals. The share text carries the run's score of 1 and a screenshot.
        Do("click gift");
        Assert.Equal(30, SaveManager.Coins);
        Assert.Contains("RewardNotification: +30", Screen);
        Do("click share");
        Assert.Contains("Share sheet: \"I am hopping over the void, I scored 1 points this run #hopping! Can you beat it?\" https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_NAME (screenshot attached)", Output);
        Do("click restart", "wait 1");
        Assert.Contains("MenuBest: Best: 1\nMenuCrystals: 30 x", Screen);
    }

    [Fact]
    public void BackKeyPausesResumesClosesMenusResetsAndQuits()
    {
        Start();
        // Back during a run pauses with the time scale at 0; continue restores 1 within half a
        // second.
        Do("click play", "back");
        Assert.Contains("PauseTitle", Screen);
        Assert.Equal(0f, Time.timeScale);
        Do("click continue", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("PauseTitle", Screen);
        DieByFalling();
        // Back on the game-over panel, in the shop or in options returns to the menu; back on the
        // menu itself asks to quit.
        Do("back", "wait 0.5");
        Assert.Contains("MenuBest", Screen);
        Do("click shop", "back");
        Assert.Contains("MenuBest", Screen);
        Do("click options", "back");
        Assert.Contains("MenuBest", Screen);
        Assert.False(Engine.QuitRequested);
        Do("back");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ShopBuysWithEnoughCrystalsAndSelectsTheSkin()
    {
        SaveManager.Initialise();
        SaveManager.Coins = 60;
        Start();
        Assert.True(scene.ui.shopButtonPulsate.enabled);
        // Dragging by -300 brings the second skin to the centre. Buying it takes 50 crystals (60
        // to 10) and turns 200 into 210.
        Do("click shop", "drag -300", "click buy");
        Assert.Equal(10, SaveManager.Coins);
        Assert.Equal("210", SaveManager.ShopData);
        // Selecting it moves the 2 onto it and marks skin 0 as bought, so 210 becomes 120.
        Do("click select");
        Assert.Equal("120", SaveManager.ShopData);
        Assert.Equal("Skin 1", scene.player.meshFilter.mesh.name);
        // The locked third skin cannot be bought with 10 crystals: the locked sound plays and the
        // count stays at 10.
        Do("drag -300", "click buy");
        Assert.Contains("Sound: SkinLocked", Output);
        Assert.Equal(10, SaveManager.Coins);
        Do("click shop-back");
        Assert.False(scene.ui.shopButtonPulsate.enabled);
    }

    [Fact]
    public void OptionsMuteAnswerUnpaidAndOpenTheServices()
    {
        Start();
        Do("click options", "click audio");
        Assert.False(SaveManager.AudioEnabled);
        // Counting the pieces split on "Sound:" before and after the six clicks shows that muted
        // buttons log no sound.
        int sounds = Output.Split("Sound:").Length;
        Do("click noads", "click restore", "click achievements", "click leaderboards", "click rate", "click mediation");
        Assert.Equal(sounds, Output.Split("Sound:").Length);
        Assert.Contains("Billing: purchase of no_ads_01 not paid", Output);
        Assert.False(SaveManager.NoAdsPurchased);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Output);
        Assert.Contains("Game services: achievements shown", Output);
        Assert.Contains("Game services: leaderboard Leaderboard shown", Output);
        Assert.Contains("Store link opened: YOUR_ANDROID_PACKAGE_NAME", Output);
        Assert.Contains("Ads: mediation test suite shown", Output);
    }

    [Fact]
    public void SystemLanguageChangesTextsAndFontSizes()
    {
        // The UI culture is put back in finally, so later facts do not run in Hungarian or German.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("hu-HU");
            Start();
            Assert.Contains("MenuBest: Legjobb: 0", Screen);
            Assert.Contains("PlayHint: Koppints a játékhoz", Screen);
            Assert.Equal(40, scene.ui.mainMenu.transform.FindChild("PlayHint").GetComponent<Text>().fontSize);
            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            // Restart reads the culture again, switching the texts and the hint's font size.
            Restart();
            Assert.Contains("PlayHint: Tippen zum Spielen", Screen);
            Assert.Equal(42, scene.ui.mainMenu.transform.FindChild("PlayHint").GetComponent<Text>().fontSize);
        }
        finally { CultureInfo.CurrentUICulture = culture; }
    }

    [Fact]
    public void SoundsUseThePoolWithoutDuplicatesAndHitsAreMutedOnGameOver()
    {
        Start();
        AudioManager audio = scene.audio;
        audio.playJumpClip();
        audio.playJumpClip();
        audio.PlayButtonClip();
        audio.PlayButtonClip();
        // Two jumps in a row log one Jump line, while two button taps log two; [1..] drops the
        // text before the first "Sound: ".
        Assert.Equal(new[] { "Jump", "ButtonTap", "ButtonTap" }, System.Array.ConvertAll(Output.Split("Sound: ")[1..], s => s.Trim()));
        Do("wait 1");
        // In the game-over state the stomp is muted but the crystal sound still plays.
        audio.SetGameOverState(true);
        audio.PlayStompClip();
        audio.PlayCrystalCollectedClip();
        Assert.DoesNotContain("Sound: Stomp", Output);
        Assert.Contains("Sound: CrystalCollect", Output);
    }

    [Fact]
    public void SavesLastFromRunToRun()
    {
        Start();
        Do("click play");
        DieByFalling();
        Do("click restart", "wait 1", "click options", "click audio");
        // Best score, audio setting and tutorial flag survive Restart.
        Restart();
        Assert.Contains("MenuBest: Best: 1", Screen);
        Assert.False(SaveManager.AudioEnabled);
        Assert.True(SaveManager.TutorialPlayed);
    }

    [Fact]
    public void EffectScriptsAnimateTheirObjects()
    {
        SaveManager.Initialise();
        SaveManager.Sessions = 2;
        Start();
        // Two saved sessions again make this a gift session. The Powerup and Podest objects are
        // turned on so that their animations run.
        Transform powerup = scene.level.transform.FindChild("Powerup"), podest = scene.level.transform.FindChild("Podest");
        powerup.gameObject.SetActive(true);
        podest.gameObject.SetActive(true);
        scene.ui.shopButtonPulsate.enabled = true;
        Do("wait 0.3");
        Assert.NotEqual(0f, powerup.position.y);
        Assert.NotEqual(0f, podest.GetComponent<Podest>().emissionHalo.transform.eulerAngles.y);
        Assert.NotEqual(Vector3.one, scene.ui.shopButtonPulsate.transform.localScale);
        Transform menu = scene.ui.mainMenu.transform;
        // The crystal icon's x is compared within three decimals.
        Assert.Equal(443.75f, ((RectTransform)menu.FindChild("CrystalIcon")).anchoredPosition.x, 3);
        Assert.NotEqual(Vector3.one, menu.FindChild("Logo").localScale);
        Assert.NotEqual(1f, menu.FindChild("PlayHint").GetComponent<Text>().color.a);
        Do("click options");
        Assert.Equal(1f, scene.ui.optionsMenu.GetComponent<CanvasGroup>().alpha);
        Do("click options-back", "click play");
        DieByFalling();
        // At game over the score panel has slid to (0, 0), and the gift button pulses within 5% of
        // scale 1.
        Assert.Equal(Vector2.zero, ((RectTransform)scene.ui.gameOverScore.transform.parent).anchoredPosition);
        Assert.Equal(1f, scene.ui.gameOverScore.color.a);
        Assert.True(scene.buttons["restart"].button.activeSelf);
        Vector3 gift = scene.ui.freeGiftButton.transform.localScale;
        Assert.InRange(gift.x, 0.95f, 1.05f);
        Do("click gift", "wait 2");
        Assert.False(scene.ui.rewardNotification.activeSelf);
    }

    [Fact]
    public void TestKeysGiveInvincibilityTeleportAndATextureSwap()
    {
        Start();
        Material blocks = scene.level.blockRenderer.sharedMaterial;
        Do("click play", "p");
        Assert.True(scene.player.powerUpSlider.activeSelf);
        var pyramid = Find<Pyramid>();
        Meet(pyramid);
        Assert.False(pyramid.GetComponent<Renderer>().enabled);
        Do("n");
        // n sets the shared block material's _Blend to 1.
        Assert.Equal(1f, blocks.GetFloat("_Blend"));
        Do("v", "wait 1");
        Assert.Equal(new Vector3(100, 1, 100), PlayerAt);
        // A second v brings the player back to (0, 1, 0), so the forward hop lands on (0, 1, 1).
        Do("v", "wait 1", "a");
        Assert.Equal(new Vector3(0, 1, 1), PlayerAt);
    }

    [Fact]
    public void ScreenCaptureGivesTheScreenOrARectangleAtAnOffset()
    {
        Texture2D screen = ScreenCapture.Capture();
        Assert.Equal((1080, 1920), (screen.width, screen.height));
        Texture2D part = ScreenCapture.Capture(new Rect(0, 0, 100, 50), 10, 20);
        // Worked through: a 100 × 50 rectangle with offset (10, 20) gives 100 + 10 = 110 by 50 +
        // 20 = 70. Both captures return one texture object.
        Assert.Equal((110, 70), (part.width, part.height));
        Assert.Same(screen, part);
    }

    [Fact]
    public void AnalyticsSendsVideoPurchaseAndUserData()
    {
        Start();
        // These two asks make the video button's ask the third, which AdManager allows.
        AdManager.CanShowVideoAd();
        AdManager.CanShowVideoAd();
        Do("click play");
        DieByFalling();
        Do("click video");
        Assert.Contains("Ads: rewarded video shown\nAnalytics: event videoAd {crystals: 0}", Output);
        Assert.Equal(30, SaveManager.Coins);
        // With no video loaded, a press gives nothing.
        HZIncentivizedAd.Show();
        scene.ui.ShowVideoAd();
        Assert.Equal(30, SaveManager.Coins);
        UnityPurchasing.PayForTest("noAds");
        Assert.Contains("Analytics: transaction noAds 0.99 USD", Output);
        Assert.True(SaveManager.NoAdsPurchased);
        Assert.Contains("Ads: banner hidden", Output);
        AnalyticsManager.SetUserData(Gender.Female, 1990);
        Assert.Contains("Analytics: user gender Female\nAnalytics: user birth year 1990", Output);
    }

    [Fact]
    public void ShopButtonShowsItsStatesAndCharacterImage()
    {
        Load();
        ShopButton button = scene.shopButtonPrefab;
        Sprite locked = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Sprite unlocked = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Sprite active = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        // '0' shows the locked content on the locked sprite, '1' the unlocked sprite, '2' the
        // active one; 'x' after '2' leaves the active sprite.
        button.Initialise('0', locked, unlocked, active);
        Assert.True(button.lockedContent.activeSelf);
        Assert.False(button.unlockedContent.activeSelf);
        Assert.Same(locked, button.backgroundImage.sprite);
        button.Initialise('1', locked, unlocked, active);
        Assert.False(button.lockedContent.activeSelf);
        Assert.Same(unlocked, button.backgroundImage.sprite);
        button.Initialise('2', locked, unlocked, active);
        Assert.Same(active, button.backgroundImage.sprite);
        button.Initialise('x', locked, unlocked, active);
        Assert.Same(active, button.backgroundImage.sprite);
        button.unlockedContent.transform.FindChild("Image").GetComponent<Image>().sprite = unlocked;
        // The character image is the sprite of the Image child under the unlocked content.
        Assert.Same(unlocked, button.GetCharacterImage());
    }
}
