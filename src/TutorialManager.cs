/*
 * Runs two tutorial overlays by fading UI images and texts with coroutines. StartTutorial hides
 * the switch into gameplay behind a black overlay, shows the first hint, then starts the player.
 * Later hints advance when ProcessTutorialTriggerer receives a trigger name, each phase fading
 * earlier hints to transparent and the next ones to opaque. Phase 5 tells gameManager the tutorial
 * ended and deactivates the tutorial UI. The separate in-game tutorial hides itself three seconds
 * after it is shown, and inGameTutorial keeps that hide from running twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public UIManager uiManager;
    public PlayerManager playerManager;
    public GameManager gameManager;
    public GameObject tutorialUI;

    public Image overlay;

    //ingame
    public Image verticalLine;
    public Image horizontalLine;
    public Image tutorialImage1;
    public Image tutorialImage2;
    public Text TutorialText1;
    public Text TutorialText2;
    public Text TutorialText3;
    public Text TutorialText4;

    /// <summary>
    /// Set by ShowIngameTutorial and cleared by HideIngameTutorial, so a manual hide followed by
    /// the 3-second timer fades out only once.
    /// </summary>
    private bool inGameTutorial;

    public void ShowIngameTutorial()
    {
        inGameTutorial = true;
        tutorialUI.SetActive(true);
        // Each fade waits 0.25s, then runs for 0.4s, so these elements are fully opaque at about
        // 0.65s.
        StartCoroutine(Recolor(verticalLine, 0.4f, new Color32(255, 255, 255, 255), 0.25f));
        StartCoroutine(Recolor(tutorialImage1, 0.4f, new Color32(255, 255, 255, 255), 0.25f));
        StartCoroutine(Recolor(TutorialText1, 0.4f, new Color32(255, 255, 255, 255), 0.25f));

        StartCoroutine(Recolor(tutorialImage2, 0.4f, new Color32(255, 255, 255, 255), 0.25f));
        StartCoroutine(Recolor(TutorialText2, 0.4f, new Color32(255, 255, 255, 255), 0.25f));

        // The 3 seconds are scaled time, so the timer stops while Time.timeScale is 0.
        StartCoroutine(DisableTutorialWithDelay(3));
    }

    public void HideIngameTutorial()
    {
        if (!inGameTutorial) return;

        StartCoroutine(Recolor(verticalLine, 0.4f, new Color32(255, 255, 255, 0), 0.0f));
        StartCoroutine(Recolor(tutorialImage1, 0.4f, new Color32(255, 255, 255, 0), 0.0f));
        StartCoroutine(Recolor(TutorialText1, 0.4f, new Color32(255, 255, 255, 0), 0.0f));

        StartCoroutine(Recolor(tutorialImage2, 0.4f, new Color32(255, 255, 255, 0), 0.0f));
        StartCoroutine(Recolor(TutorialText2, 0.4f, new Color32(255, 255, 255, 0), 0.0f));

        // The 0.5s delay outlasts the 0.4s fades, so the elements stay active until they are
        // transparent.
        StartCoroutine(DisableWithDelay(tutorialUI, 0.5f));

        inGameTutorial = false;
    }

    public void StartTutorial()
    {
        AudioManager.Instance.PlayButtonClip();

        StartCoroutine("StartTutorialProcess");
    }

    /// <summary>
    /// Only triggers 2 to 5 are handled; any other name does nothing.
    /// </summary>
    public void ProcessTutorialTriggerer(string name)
    {
        switch (name)
        {
            case "TutorialTriggerer 2":
                TutorialPhase2();
                break;
            case "TutorialTriggerer 3":
                TutorialPhase3();
                break;
            case "TutorialTriggerer 4":
                TutorialPhase4();
                break;
            case "TutorialTriggerer 5":
                TutorialPhase5();
                break;
        }
    }

    private void TutorialPhase2()
    {
        StartCoroutine(Recolor(tutorialImage1, 0.4f, new Color32(255, 255, 255, 0), 0.0f));
        StartCoroutine(Recolor(TutorialText1, 0.4f, new Color32(255, 255, 255, 0), 0.0f));
        StartCoroutine(Recolor(tutorialImage2, 0.4f, new Color32(255, 255, 255, 255), 0.0f));
        StartCoroutine(Recolor(TutorialText2, 0.4f, new Color32(255, 255, 255, 255), 0.0f));
    }

    private void TutorialPhase3()
    {
        StartCoroutine(Recolor(TutorialText4, 0.4f, new Color32(255, 255, 255, 0), 0.0f));

        StartCoroutine(Recolor(verticalLine, 0.4f, new Color32(255, 255, 255, 0), 0.0f));
        StartCoroutine(Recolor(tutorialImage2, 0.4f, new Color32(255, 255, 255, 0), 0.0f));
        StartCoroutine(Recolor(TutorialText2, 0.4f, new Color32(255, 255, 255, 0), 0.0f));

        StartCoroutine(Recolor(horizontalLine, 0.4f, new Color32(255, 255, 255, 255), 0.0f));
        StartCoroutine(Recolor(TutorialText3 , 0.4f, new Color32(255, 255, 255, 255), 0.0f));
    }

    private void TutorialPhase4()
    {
        StartCoroutine(Recolor(TutorialText3, 0.4f, new Color32(255, 255, 255, 0), 0.0f));
        StartCoroutine(Recolor(TutorialText4, 0.4f, new Color32(255, 255, 255, 255), 0.0f));
    }

    private void TutorialPhase5()
    {
        StartCoroutine(Recolor(TutorialText4, 0.4f, new Color32(255, 255, 255, 0), 0.0f));
        StartCoroutine(Recolor(horizontalLine, 0.4f, new Color32(255, 255, 255, 0), 0.0f));

        // Called at once, before the 0.4s fades and the 0.5s deactivation finish.
        gameManager.TutorialEnded();

        StartCoroutine(DisableWithDelay(tutorialUI, 0.5f));
    }

    /// <summary>
    /// Timeline: fade to black by 0.4s, switch to gameplay, fade clear by 0.8s, disable overlay,
    /// show hints at 1.2s, start the player at 1.6s.
    /// </summary>
    IEnumerator StartTutorialProcess()
    {
        overlay.enabled = true;
        StartCoroutine(Recolor(overlay, 0.4f, new Color32(0, 0, 0, 255), 0.0f));
        yield return new WaitForSeconds(0.4f);

        // Runs while the overlay is fully black, so the menu-to-game swap is hidden.
        uiManager.PlayGame();
        gameManager.PlaceTutorialElements();

        StartCoroutine(Recolor(overlay, 0.4f, new Color32(0, 0, 0, 0), 0.0f));
        yield return new WaitForSeconds(0.4f);

        // Disabled only after it reaches alpha 0, so the fade-out is seen in full.
        overlay.enabled = false;

        yield return new WaitForSeconds(0.4f);

        tutorialUI.SetActive(true);

        StartCoroutine(Recolor(verticalLine, 0.4f, new Color32(255, 255, 255, 255), 0.0f));
        StartCoroutine(Recolor(tutorialImage1, 0.4f, new Color32(255, 255, 255, 255), 0.0f));
        StartCoroutine(Recolor(TutorialText1, 0.4f, new Color32(255, 255, 255, 255), 0.0f));

        yield return new WaitForSeconds(0.4f);
        // The player starts 0.4s after the first hints begin fading in, when they are fully
        // opaque.
        playerManager.StartGame();
    }

    /// <summary>
    /// After the delay, lerps from the current color to endColor, adding deltaTime/time to i each
    /// frame; with time 0.4 at 60 fps that is about 0.042 per frame, roughly 24 frames.
    /// Color32.Lerp clamps i, so the last frame lands exactly on endColor.
    /// </summary>
    IEnumerator Recolor(Image element, float time, Color32 endColor, float delay)
    {
        yield return new WaitForSeconds(delay);

        float i = 0;
        float rate = 1 / time;

        // Taken after the delay, so the fade starts from whatever color an earlier fade left.
        Color32 startinColor = element.color;

        while (i < 1)
        {
            i += Time.deltaTime * rate;
            element.color = Color32.Lerp(startinColor, endColor, i);
            yield return 0;
        }
    }
    /// <summary>
    /// Same fade as the Image overload, for Text elements.
    /// </summary>
    IEnumerator Recolor(Text element, float time, Color32 endColor, float delay)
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
    /// Uses scaled time, so it stalls while Time.timeScale is 0.
    /// </summary>
    IEnumerator DisableWithDelay(GameObject item, float delay)
    {
        yield return new WaitForSeconds(delay);
        item.SetActive(false);
    }

    /// <summary>
    /// Reached from ShowIngameTutorial; the inGameTutorial guard makes this a no-op if the tutorial
    /// was already hidden.
    /// </summary>
    IEnumerator DisableTutorialWithDelay(float time)
    {
        yield return new WaitForSeconds(time);
        HideIngameTutorial();
    }
}
