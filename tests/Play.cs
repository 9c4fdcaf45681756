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

    public static void Type(params string[] lines)
    {
        foreach (string line in lines) Assert.Equal("", Host.Execute(line));
    }
}
