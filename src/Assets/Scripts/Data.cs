using UnityEngine;

/// <summary>
/// These are static, so they outlast scene loads, and tests reset countAd by hand.
/// </summary>
public class Data {

    // plays since the last interstitial ad
    public static int countAd;
    // rings passed in a row in this play
    public static int combo;
    // taps on Developer since Credits opened
    public static int developer;

    // the rings in the loaded stage
    public static int getMaxRing(int stage)
    {
        return GameObject.FindGameObjectsWithTag("Ring").Length;
    }

}
