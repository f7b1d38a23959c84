/*
 * Awards a fixed 30-coin gift on chosen session counts read from the save.
 */
using UnityEngine;

public class GiftManager : MonoBehaviour {

    static int giftAmmount = 30;
    static int[] giftAt = new int[] { 3, 5, 10, 15 };

    public static bool CanGiveGift()
    {
        int sessions = SaveManager.Sessions;
        foreach (int i in giftAt)
        {
            if (i == sessions)
            {
                return true;
            }
        }

        // Beyond the listed sessions, every multiple of the last entry qualifies, e.g. sessions 30
        // and 45 with last entry 15; a count of 0 also passes.
        if(sessions % giftAt[giftAt.Length-1] == 0)
        {
            return true;
        }

        return false;
    }

    public static void GiveGift()
    {
        SaveManager.Coins += giftAmmount;
    }

}
