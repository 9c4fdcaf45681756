/*
 * Drives single game parts directly instead of through a whole drive. Each test starts a returning
 * game with Play.Returning, then sets a part's state or calls one of its methods. It moves time on
 * with typed wait commands and checks positions, velocities, board flags or fill amounts against
 * ranges. Board reads the game board through GameManager.instance, so it is only valid after
 * Play.Returning has launched the world.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Tweens, physics and input as the scripts use them.
public class MotionTests
{
    static GameBoard Board => GameManager.instance.gameBoard;

    [Fact]
    public void EarnProgressFillsToTheGamesProgressBeforeItCallsBack()
    {
        Play.Returning();
        EarnProgress earn = GameManager.instance.gameScene.homeCanvas.earnProgress;
        // A target of 0.6 with two 0.6 s waits catches the fill midway. After 0.6 s it must sit
        // strictly between 0 and the target with no callback yet. After 1.2 s it must equal 0.6 to
        // three decimals, and the callback must have run exactly once.
        GameManager.instance.gameScene.gameProgress = 0.6f;
        int calls = 0;
        earn.doAnimate(() => calls++);
        Play.Type("wait 0.6");
        Assert.InRange(earn.progressImg.fillAmount, 0.01f, 0.59f);
        Assert.Equal(0, calls);
        Play.Type("wait 0.6");
        Assert.Equal(0.6f, earn.progressImg.fillAmount, 3);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void HoldingTurnsAndSlidesTheCarToItsSideAndTheReleaseStopsIt()
    {
        Play.Returning();
        Play.Type("click HomeCanvas.onTap", "wait 0.2");
        MyCarRole car = Play.Car;
        // The car is steered by hand: setIsLeft picks the side, startPark and the board's
        // isParking flag are set together, and 0.6 s later the car must be left of x = -0.3,
        // turned 200 to 300 degrees about y and moving forward slower than its speed.
        car.setIsLeft(true);
        car.startPark();
        Board.isParking = true;
        Play.Type("wait 0.6");
        Assert.True(car.transform.position.x < -0.3f);
        Assert.InRange(car.transform.eulerAngles.y, 200, 300);
        Assert.True(car.rigidBody.velocity.z < car.speed);
        // Clearing the flag and calling endPark must bring the rigidbody to exactly zero velocity
        // within 0.5 s.
        Board.isParking = false;
        car.endPark();
        Play.Type("wait 0.5");
        Assert.Equal(Vector3.zero, car.rigidBody.velocity);
    }

    [Fact]
    public void TouchingAParkedCarIsACrashAndLyingInTheParkCubeIsInTheBay()
    {
        // Seed 2 fixes the layout, so a parked car with positive x and z beyond 10 exists;
        // otherwise First would throw.
        Play.Returning(2);
        MyCarRole car = Play.Car;
        car.stopCar();
        ParkingVehicleModel parked = Object.FindObjectsOfType<ParkingVehicleModel>().First(p => p.transform.position.x > 0 && p.transform.position.z > 10);
        // Starting 0.8 units to its left and moving at 2 units/s along +x, the car reaches the
        // parked car within 0.3 s. The hit must set the obstacle flag and set the parked car
        // spinning.
        car.transform.position = parked.transform.position - new Vector3(0.8f, 0, 0);
        car.setV(new Vector3(2, 0, 0));
        Play.Type("wait 0.3");
        Assert.True(Board.isCollisionObstacle);
        Assert.NotEqual(Vector3.zero, parked.rb.angularVelocity);

        Play.Returning(2);
        car = Play.Car;
        car.stopCar();
        Vector3 bay = Board.myRoadSegs.getNextParkPos(car.transform.position.z);
        // The same seed is relaunched, and the car is placed at the next bay's x and half a grid
        // length past its z, which is the bay centre Play.BayAhead measures to.
        car.transform.position = new Vector3(bay.x, 0, bay.z + PreManager.GRID_LENGTH / 2);
        // Both determind objects are moved to that z on the road's centre line and switched on
        // before the wait. The board must then report the car in the park bound with neither
        // collision flag set.
        Board.determindRightObj.transform.position = new Vector3(0, 0, bay.z + PreManager.GRID_LENGTH / 2);
        Board.determindLeftObj.transform.position = Board.determindRightObj.transform.position;
        Board.determindLeftObj.SetActive(true);
        Board.determindRightObj.SetActive(true);
        Play.Type("wait 0.1");
        Assert.True(Board.isInParkBound);
        Assert.False(Board.isCollisionBoundBox);
        Assert.False(Board.isCollisionObstacle);
    }

    [Fact]
    public void PoliceArriveHalfAUnitAheadInTwoSecondsAndStopAtTheCar()
    {
        Play.Returning();
        MyCarRole car = Play.Car;
        car.stopCar();
        car.transform.position = new Vector3(World.BAY_X, 0, car.transform.position.z);
        Vector3 crash = car.transform.localPosition;
        Board.myPoliceCar.onFailed(crash);
        Play.Type("wait 1");
        // One second in, the police car must still be 0.6 to 9.9 ahead of the crash z. At 2.1 s it
        // must rest at crash z + 0.5 to three decimals.
        Assert.InRange(Board.myPoliceCar.transform.localPosition.z, crash.z + 0.6f, crash.z + 9.9f);
        Play.Type("wait 1.1");
        Assert.Equal(crash.z + 0.5f, Board.myPoliceCar.transform.localPosition.z, 3);

        // With the car moved to x = 0 and the old crash point passed again, the police car must be
        // reversing along z at 1.7 s and must still be more than 0.1 from crash z + 0.5 at 2.5 s.
        car.transform.position = new Vector3(0, 0, car.transform.position.z);
        Board.myPoliceCar.onFailed(crash);
        Play.Type("wait 1.7");
        Assert.True(Board.myPoliceCar.rb.velocity.z < 0);
        Play.Type("wait 0.8");
        Assert.True(Mathf.Abs(Board.myPoliceCar.transform.localPosition.z - crash.z - 0.5f) > 0.1f);
    }
}
