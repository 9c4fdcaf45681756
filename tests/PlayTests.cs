/*
 * Plays whole drives with typed commands and checks the text Host.Show reports, saved prefs, money
 * and game state. Tests begin either with Play.Launch, which passes through the privacy panel and
 * tips from fresh prefs, or with Play.Returning, which marks those as done. Tutorial replays the
 * fresh path through both arrow tips for tests that need money earned first. Parking goes through
 * Play.Park: its two numbers set how far before the bay centre the press starts and how long it is
 * held, and the pairs chosen here decide whether a test sees a plain, perfect, crashed or too-far
 * result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The jobs of a drive, typed as a player would from the start.
public class PlayTests
{
    static GameScene Scene => GameManager.instance.gameScene;

    [Fact]
    public void StartTipShowsGotItAfterFourAndAHalfSecondsAndSetsTheCarGoing()
    {
        Play.Launch();
        // Counting from launch, the got-it label must be missing at 5 s and shown by 6.5 s. The
        // car stays stopped until the tip is hidden.
        Play.Type("wait 1", "click GRPD.closeGPDRPanel", "wait 4");
        Assert.DoesNotContain("got it", Host.Show());
        Play.Type("wait 1.5");
        Assert.Contains("StartTipCanvas(Clone)/GetIt/Label: got it", Host.Show());
        Assert.Equal(0, Play.Car.rigidBody.velocity.z);
        Play.Type("click StartTipCanvas.hide", "wait 0.5");
        Assert.Equal(Play.Car.speed, Play.Car.rigidBody.velocity.z);
        // A default of 1 means a key that was never written fails the check, so the 0 must have
        // been saved by hiding the tip.
        Assert.Equal(0, PlayerPrefs.GetInt("showtipfirst", 1));
    }

    [Fact]
    public void ArrowTutorialFreezesAtEachSignAndCountsTwoTips()
    {
        Play.Launch();
        // The first arrow sign is reached 2.5 s after the start tip is hidden, and time is frozen
        // at scale 0 there.
        Play.Type("wait 1", "click GRPD.closeGPDRPanel", "wait 5", "click StartTipCanvas.hide", "wait 2.5");
        // Each pass presses and releases on the tip canvas. The saved tip count must step to the
        // pass number, and each pass must pay a perfect $40, so two passes leave $80.
        for (int tip = 1; tip <= 2; tip++)
        {
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("ParkingTipCanvas(Clone)/Text: Hold to park", Host.Show());
            Play.Type("click ParkingTipCanvas.onMouseDown", "wait 1");
            Assert.Contains("ParkingTipCanvas(Clone)/Text: Release", Host.Show());
            Play.Type("click ParkingTipCanvas.onMouseUp", "wait 0.5");
            Assert.Equal(tip, PreManager.getArrowSignTipNum());
            Assert.Contains("ParkingInfo/Text: Perfect!\\n+$40", Host.Show());
            Play.Type("wait 3.5");
        }
        Assert.Equal(GameManager.GameState.RUNNING, GameManager.instance.gameState);
        Assert.Equal(80, Scene.getMakeMoneyNum());
    }

    [Fact]
    public void LaunchAfterOneArrowTipShowsTheSecondAndPlayGoesOn()
    {
        // With one arrow tip already counted, only the second tip appears. After it, an ordinary
        // park must leave the game running.
        Play.Returning(1, 1);
        Play.Type("click HomeCanvas.onTap", "wait 2.5");
        Assert.Contains("ParkingTipCanvas(Clone)/Text: Hold to park", Host.Show());
        Play.Type("click ParkingTipCanvas.onMouseDown", "wait 1", "click ParkingTipCanvas.onMouseUp", "wait 4");
        Assert.Equal(2, PreManager.getArrowSignTipNum());
        Play.Park(1.5f, 1f);
        Play.Type("wait 1.5");
        Assert.Equal(GameManager.GameState.RUNNING, GameManager.instance.gameState);
    }

    [Fact]
    public void TapToPlayDrivesTheCarAndRecyclesTheRoad()
    {
        Play.Returning();
        Assert.Contains("HomeCanvas/HomeBottom/TapToPlay/Label: tap to play", Host.Show());
        Play.Type("click HomeCanvas.onTap");
        Assert.Contains("GameUiCanvas/Money: $0", Host.Show());
        // The first segment is kept so that, after 9 s and more than 30 units of driving, the test
        // can check it was switched off. Two segments must remain active, and the camera must have
        // followed more than 25 units.
        RoadSeg first = GameManager.instance.gameBoard.myRoadSegs.parkingRoadSegs[0];
        float z = Play.Car.transform.position.z;
        Play.Type("wait 9");
        Assert.True(Play.Car.transform.position.z > z + 30);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(2, GameManager.instance.gameBoard.myRoadSegs.parkingRoadSegs.Count(s => s.gameObject.activeSelf));
        Assert.True(Camera.transform.position.z > z + 25);
        Assert.Contains(Object.FindObjectsOfType<ParkingGround>(), g => g.transform.GetChild(0).name.StartsWith("London block"));
    }

    static Transform Camera => GameManager.instance.gameBoard.myCamera.transform;

    [Fact]
    public void ParkInTheBayEarnsTheCarsMoneyAndBringsANewCar()
    {
        Play.Returning();
        Play.Type("click HomeCanvas.onTap");
        MyCarRole parked = Play.Car;
        // A press 1.5 units before the bay centre, held for 1 s, pays the plain $20 and shows it
        // in the money label. 1.5 s later a new car object is moving forward in its place.
        Play.Park(1.5f, 1f);
        Assert.Contains("ParkingInfo/Text: +$20", Host.Show());
        Assert.Equal(20, Scene.getMakeMoneyNum());
        Assert.Contains("GameUiCanvas/Money: $20", Host.Show());
        Play.Type("wait 1.5");
        Assert.NotSame(parked, Play.Car);
        Assert.Equal(GameManager.GameState.RUNNING, GameManager.instance.gameState);
        Assert.True(Play.Car.rigidBody.velocity.z > 0);
    }

    [Fact]
    public void PerfectParkReversedInTheBayEarnsDouble()
    {
        Play.Returning();
        Play.Type("click HomeCanvas.onTap");
        // The same start released at 0.85 s instead of 1 s gives the perfect result at double pay,
        // $40.
        Play.Park(1.5f, 0.85f);
        Assert.Contains("ParkingInfo/Text: Perfect!\\n+$40", Host.Show());
        Assert.Equal(40, Scene.getMakeMoneyNum());
    }

    [Theory]
    [InlineData(2.5f, 0.9f, "crashed!")]
    [InlineData(1.5f, 0.1f, "too far!")]
    public void FailBelowSixtyPercentBringsThePoliceThenRestarts(float ahead, float hold, string text)
    {
        // Seed 2 fixes the street these press points are chosen for. A press 2.5 ahead held 0.9 s
        // crashes, and 1.5 ahead held 0.1 s stops too far. Both show the police car, the parking
        // plane and the sound20 clip, and 3 s later a new GameScene shows tap to play.
        Play.Returning(2);
        Play.Type("click HomeCanvas.onTap");
        Play.Park(ahead, hold);
        Assert.Contains("ParkingInfo/Text: " + text, Host.Show());
        MyPoliceCar police = GameManager.instance.gameBoard.myPoliceCar;
        Assert.True(police.gameObject.activeSelf);
        Assert.True(GameManager.instance.gameBoard.parkingPlane.activeSelf);
        Assert.Equal("sound20", SoundManager.instance.audioSource.clip.name);
        GameScene before = Scene;
        Play.Type("wait 3");
        Assert.NotSame(before, Scene);
        Assert.Contains("HomeCanvas/HomeBottom/TapToPlay/Label: tap to play", Host.Show());
    }

    /// <summary>
    /// Replays a fresh launch through the start tip and both arrow tips, like
    /// ArrowTutorialFreezesAtEachSignAndCountsTwoTips, so callers start with the tutorial's
    /// earnings.
    /// </summary>
    static void Tutorial()
    {
        Play.Launch();
        Play.Type("wait 1", "click GRPD.closeGPDRPanel", "wait 5", "click StartTipCanvas.hide", "wait 2.5");
        Play.Type("click ParkingTipCanvas.onMouseDown", "wait 1", "click ParkingTipCanvas.onMouseUp", "wait 4");
        Play.Type("click ParkingTipCanvas.onMouseDown", "wait 1", "click ParkingTipCanvas.onMouseUp", "wait 2");
    }

    [Fact]
    public void FailAboveSixtyPercentOffersToContinueAndTheAdBringsANewCar()
    {
        Tutorial();
        // After the tutorial, a crash shows the continue button 3 s later, and the no-thanks label
        // only after a further 2.8 s.
        Play.Park(2.5f, 0.9f);
        Play.Type("wait 3");
        Assert.Contains("HomeCanvas/ContinuePanel/ContinueButton/Label: continue (ad)", Host.Show());
        Assert.DoesNotContain("no thanks", Host.Show());
        Play.Type("wait 2.8");
        Assert.Contains("HomeCanvas/ContinuePanel/NoThanks/Label: no thanks", Host.Show());
        MyCarRole failed = Play.Car;
        // Watching the ad hides the home canvas and police car, swaps in a new car, keeps the $80
        // and resumes running. A second crash followed by no thanks replaces the scene.
        Play.Type("click HomeCanvas.watchContinueAd", "wait 0.5");
        Assert.False(Scene.homeCanvas.gameObject.activeSelf);
        Assert.False(GameManager.instance.gameBoard.myPoliceCar.gameObject.activeSelf);
        Assert.NotSame(failed, Play.Car);
        Assert.Equal(GameManager.GameState.RUNNING, GameManager.instance.gameState);
        Assert.Equal(80, Scene.getMakeMoneyNum());
        Assert.Contains("GameUiCanvas/Money: $80", Host.Show());
        GameScene before = Scene;
        Play.Park(2.5f, 0.9f);
        Play.Type("wait 3", "wait 2.8", "click HomeCanvas.noThanks", "wait 0.1");
        Assert.NotSame(before, Scene);
    }

    [Fact]
    public void ReachingTheGoalUnlocksTheNextCity()
    {
        Tutorial();
        Vector3 camera = Camera.eulerAngles;
        // The tutorial's 80 plus this park's 20 reach the 100 goal shown as $100/100. The camera
        // turns within 1.5 s, and one second later the saved level index is 1 with a goal of $150.
        Play.Park(1.5f, 1f);
        Assert.Equal(100, Scene.getMakeMoneyNum());
        Play.Type("wait 1.5");
        Assert.NotEqual(camera, Camera.eulerAngles);
        Play.Type("wait 1");
        Assert.Equal(1, PreManager.getLevelIndex());
        string home = Host.Show();
        Assert.Contains("HomeCanvas/CityPanel/Level: Level 2", home);
        Assert.Contains("HomeCanvas/CityPanel/NeedEarn: Earn $150", home);
        Assert.Contains("HomeCanvas/EarnProgress/Text: $100/100", home);
        // The city image starts on London and switches to Tokyo a second later, along with the win
        // a car button and a full progress bar. repeatGame then plays in Tokyo.
        Assert.Equal("London", Scene.homeCanvas.cityPanel.cityImage.sprite.name);
        Play.Type("wait 1");
        Assert.Equal("Tokyo", Scene.homeCanvas.cityPanel.cityImage.sprite.name);
        Assert.Contains("HomeCanvas/WinACarButton/Label: win a car", Host.Show());
        Assert.Equal(1f, Scene.homeCanvas.earnProgress.progressImg.fillAmount);
        Play.Type("click GameScene.repeatGame", "wait 0.5");
        Assert.Equal(GameManager.City.Tokyo, GameManager.instance.currentCity);
        Assert.Contains("HomeCanvas/CityPanel/NeedEarn: Earn $150", Host.Show());
    }

    [Fact]
    public void TestButtonsMoveTheLevelOnAndGoBackHome()
    {
        Play.Returning();
        GameScene first = Scene;
        // backToGame from the home screen keeps the same scene. After a tap into play, the same
        // call builds a new scene.
        Play.Type("click GameScene.backToGame", "wait 0.1");
        Assert.Same(first, Scene);
        Assert.Contains("tap to play", Host.Show());
        Play.Type("click HomeCanvas.onTap", "click GameScene.backToGame", "wait 0.1");
        Assert.NotSame(first, Scene);
        Play.Type("click HomeCanvas.addLevelIndex", "wait 0.5");
        Assert.Contains("HomeCanvas/CityPanel/Level: Level 2", Host.Show());
    }
}
