/*
 * Exposes PlayerPrefs keys for score, sessions, coins, shop data, settings and flags as static
 * properties, and each setter writes to disk at once. Initialise should run before any reads,
 * because it seeds missing keys. Without its Audio = 1, AudioEnabled would read false, since
 * PlayerPrefs.GetInt returns 0 for a missing key.
 */
using UnityEngine;

public static class SaveManager
{
    public static void Initialise()
    {
        //check if stuff exists
        if (!PlayerPrefs.HasKey("BestScore"))
            PlayerPrefs.SetInt("BestScore", 0);

        if (!PlayerPrefs.HasKey("Sessions"))
            PlayerPrefs.SetInt("Sessions", 0);

        if (!PlayerPrefs.HasKey("Audio"))
            PlayerPrefs.SetInt("Audio", 1);

        if (!PlayerPrefs.HasKey("NoAds"))
            PlayerPrefs.SetInt("NoAds", 0);

        if (!PlayerPrefs.HasKey("Coins"))
            PlayerPrefs.SetInt("Coins", 0);

        if (!PlayerPrefs.HasKey("ShopData"))
            PlayerPrefs.SetString("ShopData", "2");

        if (!PlayerPrefs.HasKey("Tutorial"))
            PlayerPrefs.SetInt("Tutorial", 0);

        if (!PlayerPrefs.HasKey("Void"))
            PlayerPrefs.SetInt("Void", 0);

        if (!PlayerPrefs.HasKey("Powerup"))
            PlayerPrefs.SetInt("Powerup", 0);

        // Keys that already exist are left alone, so calling Initialise on every launch keeps
        // saved progress. A single Save writes all the seeded defaults.
        PlayerPrefs.Save();
    }

    public static string ShopData
    {
        get { return PlayerPrefs.GetString("ShopData"); }
        set { PlayerPrefs.SetString("ShopData", value); PlayerPrefs.Save(); }
    }
    public static int BestScore
    {
        get { return PlayerPrefs.GetInt("BestScore"); }
        set { PlayerPrefs.SetInt("BestScore", value); PlayerPrefs.Save(); }
    }
    public static int Sessions
    {
        get { return PlayerPrefs.GetInt("Sessions"); }
        set { PlayerPrefs.SetInt("Sessions", value); PlayerPrefs.Save(); }
    }
    public static int Powerup
    {
        get { return PlayerPrefs.GetInt("Powerup"); }
        set { PlayerPrefs.SetInt("Powerup", value); PlayerPrefs.Save(); }
    }
    public static int Void
    {
        get { return PlayerPrefs.GetInt("Void"); }
        set { PlayerPrefs.SetInt("Void", value); PlayerPrefs.Save(); }
    }
    public static int Coins
    {
        get { return PlayerPrefs.GetInt("Coins"); }
        set { PlayerPrefs.SetInt("Coins", value); PlayerPrefs.Save(); }
    }
    public static bool AudioEnabled
    {
        // Booleans are stored as 1 or 0, and any other stored value reads as false.
        get { return PlayerPrefs.GetInt("Audio") == 1; }
        set { PlayerPrefs.SetInt("Audio", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    public static bool NoAdsPurchased
    {
        get { return PlayerPrefs.GetInt("NoAds") == 1; }
        set { PlayerPrefs.SetInt("NoAds", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    public static bool TutorialPlayed
    {
        get { return PlayerPrefs.GetInt("Tutorial") == 1; }
        set { PlayerPrefs.SetInt("Tutorial", value ? 1 : 0); PlayerPrefs.Save(); }
    }
}
