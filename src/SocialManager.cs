using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using VoxelBusters.NativePlugins;

public class SocialManager : MonoBehaviour
{
    #region Social Variables
    public static string gameIDiOS = "YOUR_APP_STORE_ID";
    public static string gameIDAndroid = "YOUR_ANDROID_PACKAGE_NAME";
    static List<Achievement> achievements;
    #endregion
    #region Delegates
    static Score.ReportScoreCompletion m_ReportScoreCallback = delegate (bool _success, string _error)
    {
        if (_success)
        {
            Debug.Log("++++Score succesfully reported to leaderboard!");
        }
        else
        {
            Debug.Log("++++Score was not reported due to error!");
        }
    };
    static VoxelBusters.NativePlugins.Achievement.ReportProgressCompletion m_ReportProgressCallback = delegate (bool _success, string _error)
    {
        if (_success)
        {
            Debug.Log("++++Achievement succesfully reported!");
        }
        else
        {
            Debug.Log("++++Achievement was not reported due to error!");
        }
    };
    static GameServices.GameServiceViewClosed m_ShowLeaderboardCallback = delegate (string _error)
    {
        Debug.Log(_error);
    };
    static GameServices.GameServiceViewClosed m_ShowAchievementsCallback = delegate (string _error)
    {
        Debug.Log(_error);
    };
    static Sharing.SharingCompletion m_ShowCustomSheetCompletion = delegate (eShareResult _result)
    {
        Debug.Log(_result);
    };
    #endregion
    #region Public Functions
    public static void Initialize(Transform achievementParent)
    {
        //authenticate the user in defualt user profile
        NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) =>
        {
            //start with sign in
            if (_success)
            {
                Debug.Log("++++Sign-In Successfully");
                Debug.Log("++++Local User Details : " + NPBinding.GameServices.LocalUser);
                //loads the local achievement data
                LoadLocalAchievementData(achievementParent);
                ReportGeneralAchievements();
            }
            else
                Debug.Log("++++Sign-In Failed with error " + _error);
        });
    }
    public static void ReportScore(int score)
    {
        if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
            return;
        Debug.Log("++++Posting score to leaderboard...");
        // GlobalID can also be used for reporting a score/achievement.
        NPBinding.GameServices.ReportScoreWithGlobalID("Leaderboard", score, m_ReportScoreCallback);
    }
    public static void ReportAchievement(Achievement.Type type, int value)
    {
        if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
            return;
        foreach (Achievement a in achievements)
        {
            if (a.type == type && a.completed == false)
            {
                float p = ((float)value) / ((float)a.achievementGoal) * 100;
                if (p > a.percentage)
                {
                    NPBinding.GameServices.ReportProgressWithGlobalID(a.achievementID, p, m_ReportProgressCallback);
                }
                if (p >= 100)
                    a.completed = true;//ensure that it doesn't track progress forever
                a.percentage = p;//percentage will always be set to the highest achieved from here onwards
            }
        }
    }
    public static void ShowLeaderboard()
    {
        NPBinding.GameServices.ShowLeaderboardUIWithGlobalID("Leaderboard", eLeaderboardTimeScope.ALL_TIME, m_ShowLeaderboardCallback);
    }
    public static void ShowAchievements()
    {
        NPBinding.GameServices.ShowAchievementsUI(m_ShowAchievementsCallback);
    }
    public static void ShareGame(int score)
    {
        string text = "" + LocalisationManager.Instance.GetLocalisedString("GameOver.ShareText1") + ", ";
        string shareText2 = "" + LocalisationManager.Instance.GetLocalisedString("GameOver.ShareText2") + "! ";
        //replace the X with the score, and the Y with a # character.
        shareText2 = shareText2.Replace("X", score.ToString());
        shareText2 = shareText2.Replace("Y", "#");
        string text3 = "" + LocalisationManager.Instance.GetLocalisedString("GameOver.ShareText3") + "?";
        string url = null;
        #region Android
#if UNITY_ANDROID
        url = "https://play.google.com/store/apps/details?id=" + gameIDAndroid;
#endif
        #endregion
        #region iOS
#if UNITY_IPHONE
        url = "https://itunes.apple.com/app/id" + gameIDiOS + "?mt=8";
#endif
        #endregion
        string totalText = text + shareText2 + text3;
        //show the share view
        ShareSheet _shareSheet = new ShareSheet();
        _shareSheet.Text = totalText;
        _shareSheet.URL = url;
        //attach a screenshot to the sharing sheet
        _shareSheet.AttachScreenShot();
        //needed when running on iPad to set the position
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        //show the default share view
        NPBinding.Sharing.ShowView(_shareSheet, m_ShowCustomSheetCompletion);

    }
    public static void RateGame()
    {
        #region Android
#if UNITY_ANDROID
        NPBinding.Utility.OpenStoreLink(gameIDAndroid);
#endif
        #endregion
        #region iOS
#if UNITY_IPHONE
        NPBinding.Utility.OpenStoreLink(gameIDiOS);
#endif
        #endregion
    }
    #endregion
    #region Private Functions
    static void ReportGeneralAchievements()
    {
        //report score
        ReportScore(SaveManager.BestScore);
        ReportAchievement(Achievement.Type.score, SaveManager.BestScore);
        //find out the numbers of items the player has bought on the shop
        int itemsPurchased = -1;//-1 is used as skin 0 is not set as bought
        string c = SaveManager.ShopData;
        foreach (char ch in c)
        {
            if (ch > '0')
                itemsPurchased++;
        }
        ReportAchievement(Achievement.Type.shop, itemsPurchased);
    }
    static void LoadLocalAchievementData(Transform achievementParent)
    {
        achievements = new List<Achievement>();
        Achievement a;
        foreach (Transform child in achievementParent)
        {
            a = child.GetComponent<Achievement>();
            if (a != null)
            {
                achievements.Add(a);
                a = null;
            }
        }
    }
    #endregion
}
