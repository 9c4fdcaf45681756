/*
 * Runs the game flow and the money for one scene load. Awake sets the grid length from the level,
 * and Start shows the home panel in READY state. startGame sets the money target, and
 * addMoneyAndCheckUnlockNewCity adds up earnings against that target. A failure either reloads the
 * scene or offers a continue, depending on progress. Menus and overlays are created from prefabs
 * on demand, and GameBoard calls into this class for money, failure and unlock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameScene : MonoBehaviour
{
    public GameObject startTipCanvasFab;
    public GameUiCanvas gameUiCanvas;
    public HomeCanvas homeCanvas;
    public GameObject homeCanvasFab;
    public GameObject winACarCanvasFab;
    public GameObject WinNCarsCanvasFab;
    public GameObject garageCanvsaFab;
    public GameObject shopCanvasFab;
    public GameObject settingCanvasFab;
    public GameObject parkingArrowTipCanvasFab;
    private int makeMoneyNum;
    private int needMoneyNum;
    public int totalLeftCarNum;
    public float gameProgress;
    public List<GameObject> arrowTipObjs;
    public int getMakeMoneyNum()
    {
        return makeMoneyNum;
    }
    public int getNeedMoneyNum()
    {
        return needMoneyNum;
    }
    void Awake()
    {
        // The level is capped at 10, and GRID_LENGTH = BASE × (1.5 − 0.05 × level). Level 0 gives
        // 1.5 × BASE and level 10 or higher gives 1.0 × BASE, so slots shrink by 5% of BASE per
        // level.
        int levelIndex = PreManager.getLevelIndex();
        levelIndex = levelIndex >=10? 10 : levelIndex;
        PreManager.GRID_LENGTH =  PreManager.BASE_GRID_LENGTH*1.5f -PreManager.BASE_GRID_LENGTH*levelIndex*0.05f;
    }
    // Use this for initialization
    void Start()
    {
        arrowTipObjs = new List<GameObject>();
        totalLeftCarNum = GameManager.instance.getTotalCarNum(PreManager.getLevelIndex());
        GameManager.instance.gameScene = this;
        gameUiCanvas.hide();
        GameManager.instance.gameState = GameManager.GameState.READY;
        showHomePanel();
        // After 0.1s, GameBoard.Start has already registered the board and swapped in the random
        // car that showTip stops.
        Invoke("showTip", 0.1f);
    }
    public void gameBack()
    {
        // Sets the current car driving again and returns the round to READY.
        GameManager.instance.gameBoard.myCar.startFire();
        GameManager.instance.gameState = GameManager.GameState.READY;
    }
    public void createArrowSign(float z, bool isLeft)
    {
        GameObject instanceGameObject = Instantiate<GameObject>(GameManager.instance.arrowSignFab, transform.parent);
        instanceGameObject.transform.position = new Vector3(0, instanceGameObject.transform.position.y, z);
        if (isLeft)
        {
            // Left-side signs are mirrored by flipping the x scale.
            instanceGameObject.transform.localScale = new Vector3(-1, 1, 1);
        }
        arrowTipObjs.Add(instanceGameObject);
    }
    public void showArrowTip()
    {
        // The overlay is created only when time is not already stopped, so repeated calls while
        // paused do not stack overlays.
        if(Time.timeScale ==1.0f)
        {
            Instantiate<GameObject>(parkingArrowTipCanvasFab, transform.parent);
        }
        Time.timeScale = 0;
    }
    public void startGame()
    {
        GameManager.instance.gameState = GameManager.GameState.RUNNING;
        // The target is read for the current level, and the earned total starts at zero.
        needMoneyNum = GameManager.instance.getNeedEarnMoney(PreManager.getLevelIndex());
        makeMoneyNum = 0;
        homeCanvas.hide();
        gameUiCanvas.show();
        gameUiCanvas.setProgress(0);
        gameUiCanvas.setMakeMoneyText(makeMoneyNum);
    }
    public void showTip()
    {
        // The key defaults to 1, so the tip appears when the key has never been stored. The game
        // is started so the UI is set up, then held in PAUSED behind the tip.
        if(PlayerPrefs.GetInt("showtipfirst",1)==1)
        {
            GameManager.instance.gameBoard.myCar.stopCar();
            Instantiate<GameObject>(startTipCanvasFab, transform.parent);
            startGame();
            GameManager.instance.gameState = GameManager.GameState.PAUSED;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
    public void repeatGame()
    {
        SceneManager.LoadScene("GameScene");
    }
    private void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        RenderSettings.ambientLight = Color.white;
    }
    public void onFailed()
    {
        gameUiCanvas.hide();
        showFailedPanel();
    }
    public void showFailedPanel()
    {
        homeCanvas.show();
        // Progress is earned money over the level target. For a target of 100, earning 50 gives
        // 0.5 and reloads the scene, while earning 70 gives 0.7 and offers a continue.
        gameProgress = (float)makeMoneyNum / GameManager.instance.getNeedEarnMoney(PreManager.getLevelIndex());
        if (gameProgress < 0.6f)
        {
            SceneManager.LoadScene("GameScene");
        }
        else
        {
            homeCanvas.showContinue();
        }
    }
    private void recyleCar()
    {
    }
    public void continueGame()
    {
        gameUiCanvas.show();
        GameManager.instance.gameBoard.continueGame();
    }
    public void setLeftCarNum(int leftNum)
    {
        totalLeftCarNum = leftNum;
        gameUiCanvas.setCarNumText(totalLeftCarNum);
    }
    /// <summary>
    /// Returns true once the total reaches or passes the target. With a target of 100, a total of
    /// 80 plus 30 gives 110 and returns true. The float cast keeps the progress bar from using
    /// integer division.
    /// </summary>
    public bool addMoneyAndCheckUnlockNewCity(int makeAddMoneyNum)
    {
        makeMoneyNum += makeAddMoneyNum;
        gameUiCanvas.setProgress(makeMoneyNum / ((float)GameManager.instance.getNeedEarnMoney(PreManager.getLevelIndex())));
        gameUiCanvas.setMakeMoneyText(makeMoneyNum);
        if(GameManager.instance.getNeedEarnMoney(PreManager.getLevelIndex()) > makeMoneyNum)
        {
            return false;
        }
        return true;
    }
    public void unlockNewCity()
    {
        gameUiCanvas.hide();
        gameProgress = 1.0f;
        // The level index is stored through PreManager, so the next scene load uses the new level
        // and grid length.
        PreManager.setLevelIndex(PreManager.getLevelIndex()+1);
        homeCanvas.show();

        homeCanvas.showNewCityUnlock();
    }
    public void showWinACarPanel()
    {
        homeCanvas.hide();
        Instantiate<GameObject>(winACarCanvasFab);
    }
    public void showWatchWinACarAd()
    {
        // Makes the ad request with showWinACarPanel passed as the callback.
        GSdk.instance.myQuestAndDisplay(Adsit.UnlockCarAdSiteStr, showWinACarPanel);
    }
    public void showAndCreateCard(int num)
    {
        GameObject tempObj = Instantiate<GameObject>(WinNCarsCanvasFab);
        WinNCarsCanvas tempCanvas = tempObj.GetComponent<WinNCarsCanvas>();
        tempCanvas.createCard(num);
    }
    public void showShopPanel()
    {
        Instantiate<GameObject>(shopCanvasFab, transform.parent);
    }
    public void showSetting()
    {
        Instantiate<GameObject>(settingCanvasFab, transform.parent);
    }
    public void showHomePanel()
    {
        GSdk.instance.showGameEndAd();
        homeCanvas.show();
        homeCanvas.showHomePanel();
    }
    public void backToGame()
    {
        // In READY the round is reset in place with a fresh car. In any other state the whole
        // scene is reloaded.
        if(GameManager.instance.gameState == GameManager.GameState.READY)
        {
            GameManager.instance.gameBoard.initCar();
            showHomePanel();
        }
        else
        {
            SceneManager.LoadScene("GameScene");
        }
    }
    public void showGaragePanel()
    {
        Instantiate<GameObject>(garageCanvsaFab, transform.parent);
    }
}
