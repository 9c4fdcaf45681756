using System.Globalization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Launches the example's scene with saved values in memory only, and types commands as a player.
public static class Play
{
    public static void Launch(int seed = 1)
    {
        Random.InitState(seed);
        Host.Launch(null);
    }

    // A launch where the privacy panel, the start tip and the given number of arrow tips are done with.
    public static void Returning(int seed = 1, int arrowTips = 2)
    {
        Random.InitState(seed);
        Engine.Reset();
        PlayerPrefs.SetInt("gdpr", 1);
        PlayerPrefs.SetInt("showtipfirst", 0);
        PlayerPrefs.SetInt("arrowtip", arrowTips);
        World.Launch();
        Type("wait 0.5");
    }

    public static void Type(params string[] lines)
    {
        foreach (string line in lines) Assert.Equal("", Host.Execute(line));
    }

    public static MyCarRole Car => GameManager.instance.gameBoard.myCar;

    // How far ahead of the car the centre of the nearest free bay lies, as show tells.
    public static float BayAhead()
    {
        float z = Car.transform.position.z;
        return GameManager.instance.gameBoard.myRoadSegs.getNextParkPos(z).z + PreManager.GRID_LENGTH * 0.5f - z;
    }

    // Waits until the bay's centre is ahead by the given distance, then holds for the given time.
    public static void Park(float ahead, float hold)
    {
        while (BayAhead() < ahead) Type("wait 0.05");
        Type("wait " + ((BayAhead() - ahead) / Car.speed).ToString(CultureInfo.InvariantCulture), "down",
            "wait " + hold.ToString(CultureInfo.InvariantCulture), "up", "wait 0.5");
    }
}
