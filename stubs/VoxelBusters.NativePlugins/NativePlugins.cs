// Stand-in for the native plug-ins' sign-in, game services, sharing and store links: Authenticate
// signs the local user in; scores, achievement progress, the leaderboard and achievements views, the
// share sheet and store links print what they get and call back.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult { CLOSED }

    public enum eLeaderboardTimeScope { TODAY, WEEK, ALL_TIME }

    public class Score
    {
        public delegate void ReportScoreCompletion(bool _success, string _error);
    }

    public class Achievement
    {
        public delegate void ReportProgressCompletion(bool _success, string _error);
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }

        /// <summary>
        /// Signs in at once and calls back with success before returning, with no sign-in view and
        /// no failure; the plug-in signs in through the platform's game service.
        /// </summary>
        public void Authenticate(Action<bool, string> onCompletion)
        {
            IsAuthenticated = true;
            onCompletion(true, null);
        }

        public override string ToString() => "local player (signed in: " + IsAuthenticated + ")";
    }

    public class GameServices
    {
        public delegate void GameServiceViewClosed(string _error);

        public LocalUser LocalUser { get; } = new LocalUser();

        public void ReportScoreWithGlobalID(string globalID, long score, Score.ReportScoreCompletion onCompletion)
        {
            Debug.Log("Game services: score " + score + " reported to " + globalID);
            onCompletion(true, null);
        }

        public void ReportProgressWithGlobalID(string globalID, double percentageCompleted, Achievement.ReportProgressCompletion onCompletion)
        {
            Debug.Log("Game services: achievement " + globalID + " at " + percentageCompleted.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%");
            onCompletion(true, null);
        }

        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, GameServiceViewClosed onCompletion)
        {
            Debug.Log("Game services: leaderboard " + globalID + " shown (" + timeScope + ")");
            onCompletion(null);
        }

        public void ShowAchievementsUI(GameServiceViewClosed onCompletion)
        {
            Debug.Log("Game services: achievements shown");
            onCompletion(null);
        }
    }

    public class ShareSheet
    {
        public string Text;
        public string URL;
        internal Texture2D screenshot;

        /// <summary>Attaches a capture of the screen, which the engine stand-in leaves blank.</summary>
        public void AttachScreenShot() { screenshot = new Texture2D(Screen.width, Screen.height); }
    }

    public class Sharing
    {
        public delegate void SharingCompletion(eShareResult _result);

        public void ShowView(ShareSheet sheet, SharingCompletion onCompletion)
        {
            Debug.Log("Share sheet: \"" + sheet.Text + "\" " + sheet.URL + (sheet.screenshot != null ? " (screenshot attached)" : ""));
            onCompletion(eShareResult.CLOSED);
        }
    }

    public class UI
    {
        /// <summary>
        /// The body is empty here; in the plug-in it points the iPad share popover at the last
        /// touch.
        /// </summary>
        public void SetPopoverPointAtLastTouchPosition() { }
    }

    public class Utility
    {
        public void OpenStoreLink(string applicationID) { Debug.Log("Store link opened: " + applicationID); }
    }

    public static class NPBinding
    {
        public static GameServices GameServices { get; } = new GameServices();
        public static UI UI { get; } = new UI();
        public static Sharing Sharing { get; } = new Sharing();
        public static Utility Utility { get; } = new Utility();
    }
}
