/*
 * Fixed placement names that ad calls are made with and that ad callback payloads are compared
 * against.
 */
using UnityEngine;

public class Adsit {
    public static string UnlockCarAdSiteStr = "UnlockCar";
    public static string continueAdSiteStr = "Revive";
    public static string winACarAdSiteStr = "OneMoreCar";
    public static string gameEndAdSiteStr = "GameEnd";
    public static string bannerAdSiteStr = "Banner";


    public static void resetAdTimePara() {
       
    }
}
