/*
 * Drives the main menu canvas through its states: the home screen, the end-of-round result, a
 * new-city unlock and the continue offer. Awake hides the state-specific widgets, and each show
 * method switches on only its own pieces, mostly sliding or scaling them in with DOTween. Button
 * handlers play sound 0 and then do one of three things: pass control to GameManager's game scene,
 * load GameScene again, or ask the ad SDK to show an ad with a callback. hide resets the widgets
 * and deactivates the whole canvas, while show only reactivates it, so callers such as the shop's
 * back handler follow show with showHomePanel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class HomeCanvas : MonoBehaviour
{
    public GameObject bgPanel;
    public GameObject homeBottomObj;
    public CityPanel cityPanel;
    public EarnProgress earnProgress;
    public GameObject tapText;
    public GameObject continueProgressObj;
    public Image continueImg;
    public TextMeshProUGUI watchAddContinueCarNumText;
    public GameObject winACarBtn;
    public GameObject tryAaginBtn;
    public GameObject noAdsBtn;
    public GameObject carMeshObj;
    public int watchAddContinueCarNum;
    public GameObject watchAdWinACarBtn;
    public GameObject continuePanel;
    public GameObject noThankBtn;
    public GameObject watchAdWinACarBtnSide;
    public GameObject shopTipObj;

    void Awake ()
    {
        hideAll();
    }
    // Use this for initialization
    void Start()
    {
        // Start sets this to 4, so any value set in the Inspector is overwritten at play time.
        watchAddContinueCarNum = 4;

    }
    /// <summary>
    /// Turns off every state-specific widget. bgPanel, tapText and carMeshObj are left as they are,
    /// and each show method sets bgPanel itself.
    /// </summary>
    void hideAll ()
    {
        homeBottomObj.SetActive(false);
        cityPanel.hide();
        earnProgress.hide();
        continueProgressObj.SetActive(false);
        winACarBtn.SetActive(false);
        tryAaginBtn.SetActive(false);
        noAdsBtn.SetActive(false);
        watchAdWinACarBtn.SetActive(false);
        continuePanel.SetActive(false);
        watchAdWinACarBtnSide.SetActive(false);
        shopTipObj.SetActive(false);
    }
    public void showHomePanel ()
    {
        hideAll();
        bgPanel.SetActive(false);
        homeBottomObj.SetActive(true);
        cityPanel.show();

        // The resting positions are read before the offsets are applied. The city panel is pushed
        // 300 units up and the bottom bar 300 units down, and both tween back over 0.3s, so the
        // layout must already be in its final place when this runs.
        Vector3 pos1 = cityPanel.transform.localPosition;
        Vector3 pos2 = homeBottomObj.transform.localPosition;


        cityPanel.transform.localPosition+=new Vector3(0,300,0);
        cityPanel.transform.DOLocalMoveY(pos1.y,0.3f);

        homeBottomObj.transform.localPosition += new Vector3(0, -300, 0);
        homeBottomObj.transform.DOLocalMoveY(pos2.y, 0.3f);

        // Pulses the tap prompt between its current scale and 1.1 every 0.8s, with an infinite
        // yoyo loop.
        tapText.transform.DOScale(1.1f, 0.8f).SetLoops(-1, LoopType.Yoyo);


        // The side button appears only when the SDK reports an ad for this site. It starts 200
        // world units to the right and slides back to its original x.
        if (GSdk.instance.AdAvailable(Adsit.winACarAdSiteStr))
        {
            watchAdWinACarBtnSide.SetActive(true);
            Vector3 pos3 = watchAdWinACarBtnSide.transform.position;
            watchAdWinACarBtnSide.transform.position = new Vector3(pos3.x+200, pos3.y, pos3.z);
            watchAdWinACarBtnSide.transform.DOMoveX(pos3.x, 0.3f);
        }

        if (PreManager.isShopTipTrue())
        {
            shopTipObj.SetActive(true);
            float y = shopTipObj.transform.localPosition.y;

            // Bobs the tip 30 units up and back every 0.4s for as long as it is shown.
            shopTipObj.transform.DOLocalMoveY(y + 30f, 0.4f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            shopTipObj.SetActive(false);
        }
    }
    public void hideHomePanel ()
    {
        cityPanel.hide();
        homeBottomObj.SetActive(false);
    }
    /// <summary>
    /// Builds the result screen. The progress text reads "$earned/needed", for example "$120/300",
    /// and the try-again button appears only through the showTryAain callback once the progress
    /// animation completes.
    /// </summary>
    public void showGameEnd ()
    {
        bgPanel.SetActive(true);
        cityPanel.show();
        earnProgress.show();
        earnProgress.setProgressText("$" + GameManager.instance.gameScene.getMakeMoneyNum() + "/" + GameManager.instance.gameScene.getNeedMoneyNum());
        earnProgress.doAnimate(showTryAain);
        showWatchAdWinACarBtn();
    }

    public void showWatchAdWinACarBtn ()
    {
        if (GSdk.instance.AdAvailable(Adsit.winACarAdSiteStr))
        {
            watchAdWinACarBtn.SetActive(true);
        }
    }
    /// <summary>
    /// When the progress animation ends, the next city unlocks in cityPanel. The win-a-car button
    /// and the game-end ad are scheduled separately, by method name via Invoke, after 1s.
    /// </summary>
    public void showNewCityUnlock ()
    {
        cityPanel.show();
        earnProgress.show();
        earnProgress.setProgressText("$" + GameManager.instance.gameScene.getMakeMoneyNum() + "/" + GameManager.instance.gameScene.getNeedMoneyNum());
        earnProgress.doAnimate(cityPanel.unlockNewCity);
        Invoke("showWinACarBtn",1f);
    }

    public void showWinACarBtn()
    {
        winACarBtn.transform.localScale = Vector3.zero;
        winACarBtn.SetActive(true);
        winACarBtn.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
        GSdk.instance.showGameEndAd();
    }
    public void showTryAain ()
    {
        tryAaginBtn.SetActive(true);
        // The no-ads button joins try-again only when the ad button is active, which showGameEnd
        // decides through showWatchAdWinACarBtn.
        if (watchAdWinACarBtn.activeSelf)
        {
            noAdsBtn.SetActive(true);
            noAdsBtn.transform.localScale = Vector3.zero;
            noAdsBtn.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
        }
        tryAaginBtn.transform.localScale = Vector3.zero;
        // Try-again grows in after a 0.3s delay, so it follows the no-ads button's own 0.3s
        // scale-in.
        tryAaginBtn.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetDelay(0.3f);
    }

    /// <summary>
    /// hideHomePanel hides cityPanel, so it is shown again right after. The no-thanks button stays
    /// at zero scale for 2.5s before growing in, leaving the continue offer alone on screen first.
    /// </summary>
    public void showContinue ()
    {

        bgPanel.SetActive(true);
        continuePanel.SetActive(true);
        hideHomePanel();
        cityPanel.show();
        earnProgress.show();
        continueProgressObj.SetActive(true);
        noThankBtn.transform.localScale = Vector3.zero;
        noThankBtn.transform.DOScale(1f,0.3f).SetDelay(2.5f);
    }
    /// <summary>
    /// Resuming happens in watchContinueCallBack, which is handed to the SDK with the continue site
    /// id. The callback hides this canvas before calling continueGame.
    /// </summary>
    public void watchContinueAd ()
    {
        SoundManager.instance.play(0);
        GSdk.instance.myQuestAndDisplay(Adsit.continueAdSiteStr, watchContinueCallBack);
    }
    public void watchContinueCallBack ()
    {
        hide();
        GameManager.instance.gameScene.continueGame();
    }
    /// <summary>
    /// Declining the continue and retrying both reload GameScene from scratch instead of resetting
    /// state in place.
    /// </summary>
    public void noThanks()
    {
        SoundManager.instance.play(0);
        SceneManager.LoadScene("GameScene");
    }
    public void tryAgainClick ()
    {
        SoundManager.instance.play(0);
        SceneManager.LoadScene("GameScene");
    }

    public void onTap ()
    {
        SoundManager.instance.play(0);
        GameManager.instance.gameScene.startGame();
    }

    /// <summary>
    /// Widgets are reset before deactivation, so the next show starts from the hidden state.
    /// </summary>
    public void hide ()
    {
        hideAll();
        gameObject.SetActive(false);
    }

    public void show ()
    {
        gameObject.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        // Spins the car model 50 degrees per second around the y axis. Scaling by deltaTime keeps
        // the speed independent of frame rate.
        carMeshObj.transform.Rotate(new Vector3(0,50*Time.deltaTime,0));
    }

    public void showWinCarPanel ()
    {

    }
  

    public void onShopClick ()
    {
        SoundManager.instance.play(0);
        hide();

        GameManager.instance.gameScene.showShopPanel();

    }

    public void showSetting ()
    {
        SoundManager.instance.play(0);
        GameManager.instance.gameScene.showSetting();
    }

    /// <summary>
    /// Advances the saved level index by one and reloads the scene, so the next level is built from
    /// the new value.
    /// </summary>
    public void addLevelIndex ()
    {
        PreManager.setLevelIndex(PreManager.getLevelIndex() + 1);
        SceneManager.LoadScene("GameScene");
    }
}
