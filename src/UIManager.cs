/*
 * Runs the menus, pause and game-over screens through a small uiState machine that the back key in
 * Update reads. Each transition first sets InTransition, which Update ignores, and the coroutine
 * that runs the transition sets the final state. Most screen swaps fade a shared black overlay in,
 * toggle GameObjects while the screen is black, then fade out and disable the overlay. Pause uses
 * real-time timing because Time.timeScale is 0 there. The rest forwards button presses to store,
 * ad, gift and social managers and refreshes coin and score labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ChartboostSDK;

public class UIManager : MonoBehaviour
{
    public GameManager gameManager;
    public PlayerManager playerManager;
    public StoreManager storeManager;
    public ShopManager shopManager;

    /// <summary>
    /// InTransition has no case in Update, so the back key is ignored during fades.
    /// </summary>
    private enum UIState { MainMenu, Shop, Help, InGame, Paused, GameOver, InTransition}
    /// <summary>
    /// Starts as MainMenu, the enum's first value, until Initialise assigns it.
    /// </summary>
    private UIState uiState;

    public GameObject mainMenu;
    public Image overlay;

    [Header("Main Menu:")]
    public Text menuBestScore;
    public Text menuDiamonds;

    public RectTransform buttons;
    public Animator shopButtonAnimator;
    public PulsateUI shopButtonPulsate;

    [Header("Options Menu:")]
    public GameObject optionsMenu;
    public Image audioButton;
    /// <summary>
    /// Index 1 is shown when audio is enabled and index 0 when it is disabled, so two entries are
    /// needed.
    /// </summary>
    public Sprite[] audioSprites;
    
    [Header("Game Over Menu:")]
    public GameObject gameOverMenu;
    public Text gameOverScore;
    public Text gameOverBestScore;
    public Text gameOverDiamonds;
    public GameObject standardInfo;
    public GameObject videoAdButton;
    public GameObject freeGiftButton;
    public GameObject rewardNotification;

    [Header("Shop menu:")]
    public GameObject player;
    public GameObject level;
    public GameObject shopMenu;

    [Header("Main UI:")]
    public GameObject mainUI;
    public Text scoreText;

    [Header("Pause menu:")]
    public GameObject pauseMenu;
    public Text pauseScore;
    public Text pauseBestScore;
    public Text pauseDiamonds;

    void Update()
    {
        // In Unity, the Android back button arrives as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            switch(uiState)
            {
                case UIState.MainMenu:
                    Application.Quit();
                    break;
                case UIState.Help:
                    // Help is the state the options menu sets, so back closes it with false.
                    ToggleOptionsMenu(false);
                    break;
                case UIState.Shop:
                    ToggleShopMenu(false);
                    break;
                case UIState.GameOver:
                    gameManager.Reset();
                    break;
                case UIState.InGame:
                    // Switching to InTransition first stops repeated presses from starting a
                    // second fade.
                    uiState = UIState.InTransition;
                    StartCoroutine("FadeInPause");
                    break;
                case UIState.Paused:
                    uiState = UIState.InTransition;
                    StartCoroutine("FadeOutPause");
                    break;
            }
        }
    }
    
    public void Initialise()
    {
        menuBestScore.text = LocalisationManager.Instance.GetLocalisedString("Menu.Best") + ": " + SaveManager.BestScore;
        menuDiamonds.text = SaveManager.Coins + " x ";
        // After 0.5s the buttons slide up 200 units from their current y over 0.5s; x and z are
        // forced to 0.
        StartCoroutine(MoveMenu(buttons, new Vector3(0.0f, buttons.localPosition.y + 200.0f, 0.0f), 0.5f, 0.5f));

        // Pulsates the shop button only when coins cover skinPrices and a skin is left, e.g. 100
        // coins with price 100 pulsates; otherwise the normal animator runs. FadeInOutShop and
        // FadeInOutReset repeat this check.
        bool canUnlock = (SaveManager.Coins >= shopManager.skinPrices) && shopManager.CanUnlockNewSkin();
        shopButtonAnimator.enabled = !canUnlock;
        shopButtonPulsate.enabled = canUnlock;

        // Set without a fade, so the back key works while the buttons are still sliding.
        uiState = UIState.MainMenu;
    }

    //GameOverMenu---------------------------
    public void GameOver(int score, int bestScore)
    {
        // All four bottom panels are hidden here, and FadeInGameOver then turns exactly one on.
        uiState = UIState.InTransition;

        gameOverScore.text = score.ToString();
        gameOverBestScore.text = bestScore.ToString();

        mainUI.SetActive(false);
        gameOverMenu.SetActive(true);

        standardInfo.SetActive(false);
        videoAdButton.SetActive(false);
        freeGiftButton.SetActive(false);
        rewardNotification.SetActive(false);

        gameOverDiamonds.text = SaveManager.Coins + " x ";

        StartCoroutine("FadeInGameOver");
    }

    /// <summary>
    /// The new state is set only when FadeInOutReset ends, so the back key is ignored during the
    /// reset fade.
    /// </summary>
    public void Reset()
    {
        uiState = UIState.InTransition;

        AudioManager.Instance.PlayButtonClip();
        StartCoroutine(FadeInOutReset());
    }

    public void SetScore(int num)
    {
        scoreText.text = num.ToString();
    }

    /// <summary>
    /// Switches state directly with no fade; TutorialManager calls it while its own overlay is
    /// black.
    /// </summary>
    public void PlayGame()
    {
        uiState = UIState.InGame;

        optionsMenu.SetActive(false);
        mainMenu.SetActive(false);
        mainUI.SetActive(true);
    }

    /// <summary>
    /// True opens the shop from the main menu; false returns to the main menu.
    /// </summary>
    public void ToggleShopMenu(bool fromMainMenu)
    {
        uiState = UIState.InTransition;

        AudioManager.Instance.PlayButtonClip();
        // Refreshed before the fade, so coins spent in the shop already show when returning.
        menuDiamonds.text = SaveManager.Coins + " x ";

        StartCoroutine(FadeInOutShop(fromMainMenu));
    }

    public void ToggleOptionsMenu(bool fromMainMenu)
    {
        uiState = UIState.InTransition;

        AudioManager.Instance.PlayButtonClip();
        StartCoroutine(FadeInOutOptions(fromMainMenu));
    }

    public void ToggleAudioState()
    {
        SaveManager.AudioEnabled = !SaveManager.AudioEnabled;

        audioButton.sprite = (SaveManager.AudioEnabled) ? audioSprites[1] : audioSprites[0];
        AudioManager.Instance.PlayButtonClip();
    }

    public void BuyNoAds()
    {
        AudioManager.Instance.PlayButtonClip();
        storeManager.BuyNoAds();
    }

    public void RestoreNoAds()
    {
        AudioManager.Instance.PlayButtonClip();
        storeManager.RestorePurchases();
    }

    public void FreeGift()
    {
        GiftManager.GiveGift();

        UpdateGameOver();
    }

    public void UpdateGameOver()
    {
        gameOverDiamonds.text = SaveManager.Coins + " x ";
    }

    /// <summary>
    /// Adds 30 coins only when AdManager.ShowVideoAd returns true; the coin label is refreshed
    /// either way.
    /// </summary>
    public void ShowVideoAd()
    {
        if (AdManager.ShowVideoAd())
        {
            SaveManager.Coins += 30;
        }

        UpdateGameOver();
    }

    public void ShowAchievements()
    {
        SocialManager.ShowAchievements();
        AudioManager.Instance.PlayButtonClip();
    }

    public void ShowLeaderboards()
    {
        SocialManager.ShowLeaderboard();
        AudioManager.Instance.PlayButtonClip();
    }

    //pause

    public void ContinueGame()
    {
        AudioManager.Instance.PlayButtonClip();
        uiState = UIState.InTransition;

        StartCoroutine("FadeOutPause");
    }

    //tut
    public void FadeToBlack(float time)
    {
        // UnFade only fades to alpha 0 and does not disable the overlay again.
        overlay.enabled = true;
        StartCoroutine(Recolor(overlay, time, new Color32(0, 0, 0, 255), 0.0f));
    }

    public void UnFade(float time)
    {
        StartCoroutine(Recolor(overlay, time, new Color32(0, 0, 0, 0), 0.0f));
    }

    //mediation
    public void ShowMediationTest()
    {
        AdManager.ShowMediationSuite();
    }

    //rate
    public void RateGame()
    {
        SocialManager.RateGame();
    }

    //IEnumirators
    //pause

    IEnumerator FadeInPause()
    {
        // With timeScale 0, WaitForSeconds and deltaTime-based fades would stop, so the pause
        // fades use the real-time helpers.
        Time.timeScale = 0.0f;
        playerManager.SetPause(true);
        overlay.enabled = true;

        StartCoroutine(RecolorRealTime(overlay, 0.25f, new Color32(0, 0, 0, 255)));
        // The fade and the wait both run 0.25s of real time, so this resumes when the screen is
        // black.
        yield return StartCoroutine(WaitForRealSeconds(0.25f));

        // Filled while the screen is black; pauseScore copies the score as displayed.
        pauseDiamonds.text = SaveManager.Coins + " x ";
        pauseScore.text = scoreText.text;
        pauseBestScore.text = SaveManager.BestScore.ToString();

        pauseMenu.SetActive(true);

        StartCoroutine(RecolorRealTime(overlay, 0.25f, new Color32(0, 0, 0, 0)));
        yield return StartCoroutine(WaitForRealSeconds(0.25f));

        overlay.enabled = false;

        // Paused is set only after the fade-out, so back is ignored until then.
        uiState = UIState.Paused;
    }

    IEnumerator FadeOutPause()
    {
        overlay.enabled = true;
        StartCoroutine(RecolorRealTime(overlay, 0.25f, new Color32(0, 0, 0, 255)));
        yield return StartCoroutine(WaitForRealSeconds(0.25f));

        pauseMenu.SetActive(false);

        StartCoroutine(RecolorRealTime(overlay, 0.25f, new Color32(0, 0, 0, 0)));
        // Waits 0.4s against a 0.25s fade, so the overlay is clear before it is disabled; play
        // resumes at about 0.65s.
        yield return StartCoroutine(WaitForRealSeconds(0.4f));

        overlay.enabled = false;

        // Restored last, so the game stays frozen for the whole fade.
        Time.timeScale = 1.0f;
        playerManager.SetPause(false);

        uiState = UIState.InGame;
    }

    //fading
    IEnumerator FadeInGameOver()
    {
        // Priority order is free gift, then video ad, then standard info, so exactly one panel
        // appears.
        if(GiftManager.CanGiveGift()) freeGiftButton.SetActive(true);
        else
        {
            if (AdManager.CanShowVideoAd()) videoAdButton.SetActive(true);
            else standardInfo.SetActive(true);
        }

        // Back becomes a reset only after this 0.4s, in scaled time.
        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.SetGameOverState(true);
        uiState = UIState.GameOver;
    }

    IEnumerator FadeInOutShop(bool fromMainMenu)
    {
        overlay.enabled = true;
        StartCoroutine(Recolor(overlay, 0.25f, new Color32(0, 0, 0, 255), 0.0f));
        yield return new WaitForSeconds(0.25f);

        // While black, true hides player, level and main menu and shows the shop; false does the
        // reverse.
        player.SetActive(!fromMainMenu);
        level.SetActive(!fromMainMenu);
        mainMenu.SetActive(!fromMainMenu);
        shopMenu.SetActive(fromMainMenu);

        // Only on return to the main menu, where the shop button is visible again.
        if(fromMainMenu == false)
        {
            bool canUnlock = (SaveManager.Coins >= shopManager.skinPrices) && shopManager.CanUnlockNewSkin();
            shopButtonAnimator.enabled = !canUnlock;
            shopButtonPulsate.enabled = canUnlock;
        }

        StartCoroutine(Recolor(overlay, 0.25f, new Color32(0, 0, 0, 0), 0.0f));
        yield return new WaitForSeconds(0.25f);

        overlay.enabled = false;

        if (fromMainMenu) uiState = UIState.Shop;
        else uiState = UIState.MainMenu;
    }

    IEnumerator FadeInOutOptions(bool fromMainMenu)
    {
        overlay.enabled = true;
        StartCoroutine(Recolor(overlay, 0.25f, new Color32(0, 0, 0, 255), 0.0f));
        yield return new WaitForSeconds(0.25f);

        player.SetActive(!fromMainMenu);
        level.SetActive(!fromMainMenu);
        mainMenu.SetActive(!fromMainMenu);
        optionsMenu.SetActive(fromMainMenu);

        // Refreshed on each toggle so the icon matches SaveManager.AudioEnabled.
        audioButton.sprite = (SaveManager.AudioEnabled) ? audioSprites[1] : audioSprites[0];

        StartCoroutine(Recolor(overlay, 0.25f, new Color32(0, 0, 0, 0), 0.0f));
        yield return new WaitForSeconds(0.25f);

        overlay.enabled = false;

        if (fromMainMenu) uiState = UIState.Help;
        else uiState = UIState.MainMenu;
    }

    IEnumerator FadeInOutReset()
    {
        overlay.enabled = true;
        StartCoroutine(Recolor(overlay, 0.25f, new Color32(0, 0, 0, 255), 0.0f));
        yield return new WaitForSeconds(0.25f);

        menuBestScore.text = LocalisationManager.Instance.GetLocalisedString("Menu.Best") + ": " + SaveManager.BestScore;
        menuDiamonds.text = SaveManager.Coins + " x ";
        // Cleared so the next run's score label starts from 0.
        scoreText.text = "0";


        gameOverMenu.SetActive(false);
        mainMenu.SetActive(true);

        bool canUnlock = (SaveManager.Coins >= shopManager.skinPrices) && shopManager.CanUnlockNewSkin();
        shopButtonAnimator.enabled = !canUnlock;
        shopButtonPulsate.enabled = canUnlock;

        StartCoroutine(Recolor(overlay, 0.25f, new Color32(0, 0, 0, 0), 0.0f));
        yield return new WaitForSeconds(0.25f);

        overlay.enabled = false;

        // AudioManager leaves game-over state only once the main menu is fully shown.
        AudioManager.Instance.SetGameOverState(false);
        uiState = UIState.MainMenu;
    }

    /// <summary>
    /// Lerps localPosition from where it starts after the delay, using scaled time; Vector3.Lerp
    /// clamps i, so the last frame reaches endPos.
    /// </summary>
    IEnumerator MoveMenu(RectTransform element, Vector3 endPos, float time, float delay)
    {
        yield return new WaitForSeconds(delay);

        float i = 0;
        float rate = 1 / time;

        Vector3 startPos = element.localPosition;

        while (i < 1)
        {
            i += Time.deltaTime * rate;
            element.localPosition = Vector3.Lerp(startPos, endPos, i);
            yield return 0;
        }
    }

    /// <summary>
    /// MaskableGraphic covers both Image and Text, so one fade serves every overlay and label.
    /// </summary>
    IEnumerator Recolor(MaskableGraphic element, float time, Color32 endColor, float delay)
    {
        yield return new WaitForSeconds(delay);

        float i = 0;
        float rate = 1 / time;

        Color32 startinColor = element.color;

        while (i < 1)
        {
            i += Time.deltaTime * rate;
            element.color = Color32.Lerp(startinColor, endColor, i);
            yield return 0;
        }
    }

    /// <summary>
    /// Advances by real time between frames so it runs with timeScale 0. lastTime is read just
    /// before the loop, so the first frame adds almost nothing; with time 0.25, rate is 4 and the
    /// fade ends after about 0.25s of real time.
    /// </summary>
    IEnumerator RecolorRealTime(MaskableGraphic element, float time, Color32 endColor)
    {
        float lastTime = Time.realtimeSinceStartup;
        float i = 0;
        float rate = 1 / time;

        Color32 startinColor = element.color;

        while (i < 1)
        {
            i += (Time.realtimeSinceStartup - lastTime) * rate;
            element.color = Color32.Lerp(startinColor, endColor, i);

            // Updated after each step so each frame adds only the time since the previous frame.
            lastTime = Time.realtimeSinceStartup;
            yield return 0;
        }
    }

    /// <summary>
    /// Polls realtimeSinceStartup every frame instead of WaitForSeconds, which would never finish
    /// while timeScale is 0.
    /// </summary>
    IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }


    /// <summary>
    /// Waits in scaled time, then sets the object active or inactive as given.
    /// </summary>
    IEnumerator SetActiveStateWithDelay(GameObject menu, float delay, bool state)
    {
        yield return new WaitForSeconds(delay);
        menu.SetActive(state);
    }
}
