/*
 * Coordinates the game's managers. Start brings up saving, ads, social features, localisation,
 * purchasing, the shop, the UI and the player skin, then shows a banner after a second. StartGame
 * either launches the first-run tutorial or starts a round across the UI, camera, level and
 * player. GameOver banks the collected diamonds, updates the best score and social reports, and
 * may show an interstitial. Reset returns each manager to its state before a round.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
    public StoreManager storeManager;
    public LevelManager levelManager;
    public InputManager inputManager;
    public PlayerManager playerManager;
    public CameraManager cameraManager;
    public UIManager uiManager;
    public ShopManager shopManager;
    public TutorialManager tutorialManager;
    public Transform achievements;

    /// <summary>
    /// Score of the last finished round, used for sharing and for deciding whether to show the
    /// in-game tutorial; it is 0 until the first game over.
    /// </summary>
    int score;

	// Use this for initialization
	void Start ()
    {
        Application.targetFrameRate = 60;

        SaveManager.Initialise();
        AdManager.Initialize();
        SocialManager.Initialize(achievements);

        LocalisationManager.Instance.Initialise();

        storeManager.InitializePurchasing();
        shopManager.Initialise();
        uiManager.Initialise();
        playerManager.UpdateSkin();

        StartCoroutine("ShowBannerAd");
	}

    public void PlaceTutorialElements()
    {
        levelManager.gameObject.SetActive(true);
        playerManager.gameObject.SetActive(true);

        cameraManager.TutorialPosition();
        levelManager.TutorialMode();
        playerManager.TutorialMode();
    }

    public void TutorialEnded()
    {
        cameraManager.StartGame();
        levelManager.StartGame();
        playerManager.TutorialEnded();
    }

    public void StartGame()
    {
        if(!SaveManager.TutorialPlayed)
        {
            tutorialManager.StartTutorial();
            SaveManager.TutorialPlayed = true;
        }
        else
        {
            uiManager.PlayGame();
            cameraManager.StartGame();
            levelManager.StartGame();
            playerManager.StartGame();

            // Beginners get the in-game hints, including on the first normal round while score is
            // still 0; a previous round of 6 or more skips them.
            if(score < 6)
            {
                tutorialManager.ShowIngameTutorial();
            }
        }

        SaveManager.Sessions++;
    }

    public void GameOver(int score, int diamonds)
    {
        this.score = score;
        
        SaveManager.Coins += diamonds;

        tutorialManager.HideIngameTutorial();
        cameraManager.StopCamera();
        levelManager.GameOver();
        // The UI receives the best score before it is overwritten below, so it can compare the new
        // score with the old record.
        uiManager.GameOver(score, SaveManager.BestScore);

        if(score > SaveManager.BestScore)
        {
            SaveManager.BestScore = score;

            SocialManager.ReportScore(score);
        }

        SocialManager.ReportAchievement(Achievement.Type.score, SaveManager.BestScore);

        if(AdManager.CanShowInterstitialAd())
        {
            AdManager.ShowInterstitialAd();
        }
    }

    public void Reset()
    {
        playerManager.Reset();
        cameraManager.Reset();
        levelManager.Reset();
        uiManager.Reset();
        inputManager.Reset();
    }

    public void ShareGameOver()
    {
        SocialManager.ShareGame(score);
    }

    IEnumerator ShowBannerAd()
    {
        yield return new WaitForSeconds(1.0f);

        if(!SaveManager.NoAdsPurchased) 
        {
            AdManager.ShowBannerAd();
        }
    }
}
