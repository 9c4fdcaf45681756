/*
 * Runs one parking round. A mouse press while RUNNING starts a park attempt toward the next park
 * position from the road segments. While the attempt lasts, FixedUpdate pushes the car each
 * physics step, and a release ends the attempt. The collision and trigger callbacks of MyCarRole
 * set the three result flags on this board. A chain of delayed Invoke calls (onMouseUp, then
 * checkCarState, then checkGameState) reads those flags and picks success, one retry or failure.
 * Success pays money through GameScene and then either spawns a new car or unlocks the next city.
 * Failure shows the slot, the police car and then the failed panel.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GameBoard : MonoBehaviour
{
    private GameScene gameScene;
    public MyCamera myCamera;
    public MyCarRole myCar;
    public MyPoliceCar myPoliceCar;
    public bool isParking;
    public MyGround myGround;
    public MyRoadSegs myRoadSegs;
    public GameObject determindLeftObj;
    public GameObject determindRightObj;
    public bool isInParkBound;
    public bool isCollisionObstacle;
    public bool isCollisionBoundBox;
    public List<GameObject> recyleCarObjs;
    public ParkingInfo parkingInfo;
    public MyRipple myRipple;
    public GameObject parkingPlane;
    public MyPss myPss;
    public Animator ani;
    // Use this for initialization
    void Start()
    {
        GameManager.instance.gameBoard = this;
        gameScene = GetComponent<GameScene>();
        // The offsets are stored as car minus follower, so the followers can later place
        // themselves at car position minus offset and keep today's distance.
        myCamera.setOffset(myCar.transform.localPosition - myCamera.transform.localPosition);
        myGround.setOffsetV3(myCar.transform.localPosition - myGround.transform.localPosition);
        myGround.gameObject.SetActive(true);
        reInitParas();
        parkingInfo.gameObject.SetActive(false);
        // GRID_LENGTH is set by GameScene.Awake on this same object, which runs before this Start.
        // The plane's depth is scaled to a tenth of the grid length.
        parkingPlane.transform.localScale = new Vector3(parkingPlane.transform.localScale.x, parkingPlane.transform.localScale.y, PreManager.GRID_LENGTH * 0.1f);
        parkingPlane.SetActive(false);
        myPoliceCar.gameObject.SetActive(false);
        // The car placed in the scene is swapped for a random car prefab at the same z.
        initCar();
    }

    // Update is called once per frame
    void Update()
    {
        // A press counts only while RUNNING. A release counts only if an attempt is in progress,
        // so a stray release does nothing.
        if ( GameManager.instance.gameState == GameManager.GameState.RUNNING && Input.GetMouseButtonDown(0) )
        {
            onMouseDown();
        }
        if (GameManager.instance.gameState == GameManager.GameState.RUNNING && Input.GetMouseButtonUp(0) && isParking)
        {
            onMouseUp();
        }
    }
    /// <summary>
    /// The road segments and the ground follow the car only when no attempt is running, so they
    /// hold still while the car swings into a slot. The camera keeps following in every state
    /// except PAUSED.
    /// </summary>
    void FixedUpdate()
    {
        if(isParking)
        {
            myCar.addParkingForce();
        }
        if (GameManager.instance.gameState !=GameManager.GameState.PAUSED )
        {
            if (!isParking)
            {
                myRoadSegs.UpdateRoads(myCar.transform.localPosition);
                myGround.updatePos(myCar.transform.localPosition);
            }
            myCamera.UpdatePos(myCar.transform.localPosition, myCar.speed);
        }
    }
    public void onMouseDown()
    {
        // Clears every flag and detector left over from the previous attempt before the new one
        // sets isParking.
        reInitParas();
        isParking = true;
        Vector3 nextPos = myRoadSegs.getNextParkPos(myCar.transform.position.z);
        print("------mouse down--- nearestpos=="+nextPos);
        // The side is chosen by the sign of the slot's x, and x of exactly 0 counts as left. The
        // detector goes half a grid past the slot's z: with GRID_LENGTH 2 and a slot z of 10 it
        // sits at z 11.
        if (nextPos.x<=0)
        {
            myCar.setIsLeft(true);
            determindLeftObj.transform.position = new Vector3(0, 0,nextPos.z+PreManager.GRID_LENGTH*0.5f);
        }
        else
        {
            myCar.setIsLeft(false);
            determindRightObj.transform.position = new Vector3(0, 0, nextPos.z + PreManager.GRID_LENGTH * 0.5f);
        }
        myCar.startPark();
    }
    public void onMouseUp()
    {
        print("---------------mouse up---------");
        // Leaving RUNNING makes Update ignore later presses and stops the car's callbacks from
        // calling onMouseUp again.
        GameManager.instance.gameState = GameManager.GameState.OPERATION_DONE;
        myCar.endPark();
        isParking = false;
        // The first check waits 0.02s. isCheckAgain grants exactly one retry, which checkGameState
        // uses up.
        Invoke("checkCarState", 0.02f);
        isCheckAgain = true;
    }
    private void checkCarState()
    {
        // Only the detector on the car's side is enabled, so its trigger can set the flags before
        // checkGameState runs 0.02s later.
        if (myCar.isLeft)
        {
            determindLeftObj.SetActive(true);
        }
        else
        {
            determindRightObj.SetActive(true);
        }
        Invoke("checkGameState", 0.02f);
    }
    bool isCheckAgain = false;
    public void checkGameState()
    {
        // Success needs no obstacle hit, the car inside the park bound and no bound-box contact. A
        // bound-box contact on the first check gets one retry: the flag and both detectors are
        // reset and checkCarState runs again after 0.35s. A second bound-box contact falls through
        // to onFailed.
        if (!isCollisionObstacle && isInParkBound && !isCollisionBoundBox)
        {
            onSuccessParking();
        }
        else if (isCheckAgain && isCollisionBoundBox)
        {
            isCheckAgain = false;
            isCollisionBoundBox = false;
            determindLeftObj.SetActive(false);
            determindRightObj.SetActive(false);
            Invoke("checkCarState", 0.35f);
            print("--------------check again");
        }
        else
        {
            onFailed();
        }
    }
    private void onSuccessParking()
    {
        // eulerAngles.y is already in the range 0 to 360. An angle strictly between 174 and 186,
        // that is within 6 degrees of 180, is "Perfect" and pays double: 178 pays 2 × earnMoney,
        // while 170 pays earnMoney once.
        float angleValue = Mathf.Abs(myCar.transform.eulerAngles.y);
        int carEarn = 0;
        if (angleValue> 174 && angleValue<186)
        {
            SoundManager.instance.play(19);
            carEarn = myCar.earnMoney*2;
            setParkingInfo("Perfect!\n+$"+ carEarn);
            myRipple.playPsEffect(myCar.transform.localPosition, angleValue,3);
        }
        else
        {
            SoundManager.instance.play(18);
            carEarn = myCar.earnMoney;
            setParkingInfo("+$"+ carEarn);
            myRipple.playPsEffect(myCar.transform.localPosition, angleValue,1);
        }
        // false means the level target is not yet reached. The old car is hidden after 2.4s and a
        // replacement is spawned after 1.3s. true turns the camera to the success view and unlocks
        // the city 2s later.
        if(!gameScene.addMoneyAndCheckUnlockNewCity(carEarn))
        {
            myCar.destroyCar(2.4f);
            Invoke("changeCar", 1.3f);
        }
        else
        {
            myCamera.setSuccess(myCar.isLeft, myCar.transform.position.z);
            Invoke("showSuccess", 2.0f);
        }
        
    }
    public void showSuccess()
    {
        gameScene.unlockNewCity();
    }
    private void onFailed()
    {
        // Only a crash or a car outside the park bound gets a message. A failure from a repeated
        // bound-box contact alone shows no text.
        if (isCollisionObstacle)
        {
            setParkingInfo("crashed!");
        }
        else if(!isInParkBound)
        {
            setParkingInfo("too far!");
            SoundManager.instance.play(16);
        }
        if (myCar.isLeft)
        {
            // The plane marks the intended slot at a fixed x, mirrored by side, at the z of the
            // detector that was used.
            parkingPlane.transform.position = new Vector3(-0.98795f, parkingPlane.transform.position.y, determindLeftObj.transform.position.z);
            parkingPlane.SetActive(true);
        }
        else
        {
            parkingPlane.transform.position = new Vector3(0.98795f, parkingPlane.transform.position.y, determindRightObj.transform.position.z);
            parkingPlane.SetActive(true);
        }
        myPoliceCar.onFailed(myCar.transform.localPosition);
        Invoke("showFailed", 3.0f);
    }
    private void showFailed()
    {
        gameScene.onFailed();
    }
    private void setParkingInfo(string infoText)
    {
        // The text is shifted half a unit toward the side the car parked on.
        float doffX = myCar.isLeft ? -0.5f : 0.5f;
        parkingInfo.showParkInfo(myCar.transform.localPosition, doffX, infoText);
    }
    public void changeCar()
    {
        // The state stays PAUSED while the replacement car is built. The replacement goes at x 0,
        // 0.7 behind the old car's z, and the old car object is not destroyed here. The round
        // resumes as READY while the arrow tip has been shown fewer than 2 times, and as RUNNING
        // after that.
        GameManager.instance.gameState = GameManager.GameState.PAUSED;
        GameObject instanceGameObject = Instantiate<GameObject>( GameManager.instance.getRandomCarFab(), transform.parent);
        instanceGameObject.transform.localPosition = new Vector3(0, instanceGameObject.transform.localPosition.y, myCar.transform.localPosition.z - 0.7f);
        myCar = instanceGameObject.GetComponent<MyCarRole>();
        myCar.startFire();
        myPss.showStartFire(myCar.transform.position);
        if (PreManager.getArrowSignTipNum() < 2)
        {
            GameManager.instance.gameState = GameManager.GameState.READY;
        }
        else
        {
            GameManager.instance.gameState = GameManager.GameState.RUNNING;
        }
    }
    private void reInitParas()
    {
        determindLeftObj.SetActive(false);
        determindRightObj.SetActive(false);
        // The flags are cleared together so checkGameState never sees results from an earlier
        // attempt.
        isCollisionBoundBox = isCollisionObstacle = isInParkBound = isParking = false;
    }
    public void initCar()
    {
        Vector3 carTempPos = myCar.transform.localPosition;
        // Destroy only takes effect at the end of the frame, so the old car is first moved to x
        // 10000, out of the play area. The new car keeps the old car's z.
        myCar.transform.localPosition = new Vector3(10000, 0, 0);
        Destroy(myCar.gameObject);
        GameObject instanceObject = Instantiate<GameObject>(GameManager.instance.getRandomCarFab(), transform.parent);
        instanceObject.transform.localPosition = new Vector3(0, instanceObject.transform.localPosition.y, carTempPos.z);
        myCar = instanceObject.GetComponent<MyCarRole>();
        myCar.startFire();

        myPss.showStartFire(myCar.transform.position);
        myRipple.transform.localPosition = carTempPos;
    }
    /// <summary>
    /// Continues after a failure: the police car is hidden, the state is PAUSED, the failed car is
    /// removed at once and a new car is spawned 0.2s later.
    /// </summary>
    public void continueGame()
    {
        myPoliceCar.hide();
        GameManager.instance.gameState = GameManager.GameState.PAUSED;
        myCar.destroyCar(0.0f);
        Invoke("changeCar", 0.2f);
    }
}
