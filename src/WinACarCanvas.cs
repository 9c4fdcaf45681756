/*
 * Runs a one-pick car lottery: Start fills two rows of eight random cars, and Update scrolls them
 * in a loop. selectWinCar takes one car from either row, applies the unlock or duplicate reward
 * through PreManager, queues a NewAddCardInfo and flies the car toward goalCarObjFirst.
 * showWinCarCard then moves it to goalCarObj and reveals the card. claim or the ad callback
 * shrinks the buttons, destroys the canvas and opens the garage or another win-a-car panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WinACarCanvas : MonoBehaviour
{
    public GameObject topCarsObj;
    public GameObject bottomCarsObj;

    public List<int> topCarIndexs;
    public List<int> bottomCarIndexs;

    public List<GameObject> carTopObjs;
    public List<GameObject> carBottomObjs;

    public GameObject goalCarObjFirst;
    public GameObject goalCarObj;

    public GameObject goalCarParent;

    /// <summary>
    /// True while the rows scroll at full speed; showWinCarCard clears it, and Update then steps by
    /// 2 instead of 5.
    /// </summary>
    bool isRolling;
    public GameObject stopBtn;
    public GameObject getItBtn;

    public GameObject effectImgObj;

    public GameObject selectCarCardParent;
    public GameObject selectedCarCardFab;
    public SelectedCarCard selectedCarCard;

    int newCarId;

    public GameObject watchAdWinACarBtn;
    GameObject selectCarObj;

    /// <summary>
    /// Spacing between cars along local z; with eight cars the loop in Update spans -120 to 840 (7
    /// × 120), one slot per car.
    /// </summary>
    float grid = 120;

    // Use this for initialization
    void Start()
    {
        isRolling = true;
        newCarId = -1;
        goalCarObj.SetActive(false);
        goalCarObjFirst.SetActive(false);
        effectImgObj.SetActive(false);
        stopBtn.SetActive(true);
        getItBtn.SetActive(false);
        watchAdWinACarBtn.SetActive(false);

        topCarIndexs = new List<int>();
        bottomCarIndexs = new List<int>();
        carTopObjs = new List<GameObject>();
        carBottomObjs = new List<GameObject>();

        // Car ids and their objects go into parallel lists, so an index into carTopObjs finds the
        // same car's id in topCarIndexs.
        for (int i = 0; i < 8; i++)
        {
            int topCarId = GameManager.instance.getRandomCarId();
            topCarIndexs.Add(topCarId);
            int topModelIndex = GameManager.instance.getModelIndexByCarId(topCarId);
            GameObject topObj = createCarObj(topModelIndex, topCarsObj, new Vector3(0, 0, i * grid));
            carTopObjs.Add(topObj);

            int bottomCarId = GameManager.instance.getRandomCarId();
            bottomCarIndexs.Add(bottomCarId);
            int bottomModelIndex = GameManager.instance.getModelIndexByCarId(bottomCarId);
            GameObject bottomObj = createCarObj(bottomModelIndex, bottomCarsObj, new Vector3(0, 0, i * grid));
            carBottomObjs.Add(bottomObj);
        }

        stopBtn.transform.localScale = Vector3.zero;
        stopBtn.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
    }

    GameObject createCarObj(int carModelIndex, GameObject parentObj, Vector3 pos)
    {
        // The Rigidbody is removed so physics does not move the display copy, whose position
        // Update sets directly.
        GameObject obj = Instantiate(GameManager.instance.oneGridObjFabs[carModelIndex], parentObj.transform);

        Destroy(obj.GetComponent<Rigidbody>());
        obj.transform.localPosition = pos;
        obj.transform.localScale = new Vector3(100, 100, 100);

        return obj;
    }

    // Update is called once per frame
    void Update()
    {
        // Steps are per frame, not scaled by Time.deltaTime, so scroll speed follows the frame
        // rate. A car past 840 jumps to -120, behind the rest of its row.
        float speed = 5;
        if (!isRolling)
        {
            speed = 2;
        }
        for (int i = 0; i < carTopObjs.Count; i++)
        {
            carTopObjs[i].transform.localPosition += new Vector3(0, 0, speed);
            if (carTopObjs[i].transform.localPosition.z > (grid * 7))
            {
                carTopObjs[i].transform.localPosition = new Vector3(0, 0, -grid);
            }
        }

        for (int i = 0; i < carBottomObjs.Count; i++)
        {
            carBottomObjs[i].transform.localPosition += new Vector3(0, 0, speed);
            if (carBottomObjs[i].transform.localPosition.z > (grid * 7))
            {
                carBottomObjs[i].transform.localPosition = new Vector3(0, 0, -grid);
            }
        }
    }

    public void selectWinCar()
    {
        // Integer Random.Range excludes the upper bound, so n is 0 or 1 and each row is picked
        // with equal odds.
        int n = Random.Range(0, 2);
        if (n == 0)
        {
            //top
            int target = Random.Range(0, carTopObjs.Count);
            selectCarObj = carTopObjs[target];
            // Removing the object stops Update from scrolling it; topCarIndexs is left intact, so
            // the same target still finds its id.
            carTopObjs.RemoveAt(target);
            newCarId = topCarIndexs[target];
        }
        else
        {
            //bottom
            int target = Random.Range(0, carBottomObjs.Count);
            selectCarObj = carBottomObjs[target];
            carBottomObjs.RemoveAt(target);
            newCarId = bottomCarIndexs[target];
        }

        // Sound 26 for scale 2, 27 for scale 3, otherwise 25.
        int soundIndex = 25;
        if (GameManager.instance.carParas[newCarId].scale == 2)
        {
            soundIndex = 26;
        }
        else if (GameManager.instance.carParas[newCarId].scale == 3)
        {
            soundIndex = 27;
        }
        SoundManager.instance.play(soundIndex);

        GameManager.NewAddCardInfo newAddCardInfo = new GameManager.NewAddCardInfo();
        newAddCardInfo.id = newCarId;
        // A first copy unlocks the car and adds no earnings; a repeat adds the type's same-card
        // prize and bumps the unlock count, with preEarnMoneyNum read before that bump.
        if (!PreManager.isCarUnlock(newCarId))
        {
            PreManager.setCarUnlock(newCarId, true);
            newAddCardInfo.isNew = true;
            newAddCardInfo.earnMoneyAddNum = 0;
            newAddCardInfo.preEarnMoneyNum = PreManager.getCarEarn(newCarId);
        }
        else
        {
            newAddCardInfo.earnMoneyAddNum = PreManager.getSameCardPrizeByType(GameManager.instance.carParas[newCarId].type);
            newAddCardInfo.preEarnMoneyNum = PreManager.getCarEarn(newCarId);
            PreManager.setCarUnlockNum(newCarId, PreManager.getCarUnlockNum(newCarId) + 1);
            newAddCardInfo.isNew = false;
        }
        // showWinCarCard reads the last entry, the one this spin added.
        GameManager.instance.newAddCarInfos.Add(newAddCardInfo);

        // The card is built at zero scale with its car image hidden; showWinCarCard grows it in
        // later.
        GameObject obj = Instantiate(selectedCarCardFab, selectCarCardParent.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.zero;
        selectedCarCard = obj.GetComponent<SelectedCarCard>();
        selectedCarCard.setCarIdAndInfo(newCarId);
        selectedCarCard.carImg.gameObject.SetActive(false);
        selectedCarCard.setNew(newAddCardInfo.isNew);
        selectedCarCard.earnNumAdd = newAddCardInfo.earnMoneyAddNum;

        selectCarObj.transform.parent = goalCarParent.transform;
        selectCarObj.layer = 8;
        selectCarObj.transform.DOMove(goalCarObjFirst.transform.position, 0.6f);
        // Timeline: a 0.6 s flight to the first goal, a 0.4 s pause, then showWinCarCard.
        selectCarObj.transform.DORotate(new Vector3(0, 180, 0), 0.6f).onComplete = () =>
        {
            Invoke("showWinCarCard", 0.4f);
        };

        // After a 0.5 s delay the stop button shrinks away, then the get-it button grows in and
        // the ad button shows only if an ad is available.
        stopBtn.transform.DOScale(0,0.3f).SetDelay(0.5f).onComplete = () =>{
            stopBtn.SetActive(false);
            getItBtn.transform.localScale = Vector3.zero;
            getItBtn.SetActive(true);
            getItBtn.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
            showWatchAdWinACarButton();
        };
        // Disabled at once so a second press during the delay cannot run selectWinCar again.
        stopBtn.GetComponent<Button>().interactable = false;


    }

    public void showWatchAdWinACar()
    {
        GSdk.instance.myQuestAndDisplay(Adsit.winACarAdSiteStr, watchAdWinACarCallBack);
    }

    public void watchAdWinACarCallBack()
    {
        watchAdWinACarBtn.transform.DOScale(Vector3.zero, 0.2f).onComplete = () =>
        {
            getItBtn.transform.DOScale(Vector3.zero, 0.2f).onComplete = () =>
             {
                 // Destroy is deferred to the end of the frame, so the showWinACarPanel call after
                 // it still runs.
                 Destroy(this.gameObject);
                 GameManager.instance.gameScene.showWinACarPanel();
             };
        };
    }

    public void showWatchAdWinACarButton()
    {
        // Without an available ad the button stays hidden from Start, and claim then skips the
        // end-game ad.
        if (GSdk.instance.AdAvailable(Adsit.winACarAdSiteStr))
        {
            watchAdWinACarBtn.SetActive(true);
        }
    }

    void showWinCarCard()
    {
        // Clearing isRolling slows the remaining cars to 2 per frame while the picked car tweens
        // to goalCarObj's position, scale and rotation over 0.5 s.
        isRolling = false;
        selectCarObj.transform.DOMove(goalCarObj.transform.position, 0.5f);
        selectCarObj.transform.DOScale(goalCarObj.transform.localScale, 0.5f);
        selectCarObj.transform.DORotate(goalCarObj.transform.eulerAngles, 0.5f);

        selectedCarCard.transform.localScale = new Vector3(0, 0, 0);
        selectedCarCard.gameObject.SetActive(true);
        selectedCarCard.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetDelay(0.4f).onComplete = () =>
        {
            showEffect();
            // Only a repeat copy (isNew false) updates the earnings-added text, and only after the
            // card has finished growing in.
            if(!GameManager.instance.newAddCarInfos[GameManager.instance.newAddCarInfos.Count - 1].isNew)
            {
                selectedCarCard.updateEarnAddText();
            }
        };
    }

    void showEffect() 
    {
        effectImgObj.SetActive(true);
        // Each child restarts at zero scale with a random turn of 0 to 359 degrees and an offset
        // of -50 to 49 on x and y (integer Range). It then pulses between zero and a random 1 to 2
        // scale forever.
        foreach(Transform item in effectImgObj.transform)
        {
            item.transform.localScale = Vector3.zero;
            item.transform.Rotate(new Vector3(0,0, Random.Range(0,360)));
            item.transform.localPosition +=  new Vector3(Random.Range(-50, 50), Random.Range(-50, 50), 0);
            item.DOScale(Random.Range(1f, 2f), Random.Range(0.4f, 0.7f)).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void claim()
    {
        // An active ad button means an ad was available; that path also shows the end-game ad
        // before opening the garage.
        if (watchAdWinACarBtn.activeSelf)
        {
            watchAdWinACarBtn.transform.DOScale(Vector3.zero, 0.2f).onComplete = () =>
            {
                getItBtn.transform.DOScale(Vector3.zero, 0.2f).onComplete = () =>
                {
                    GSdk.instance.showGameEndAd();
                    GameManager.instance.gameScene.showGaragePanel();
                    Destroy(this.gameObject);
                };
            };
        }
        else
        {
            getItBtn.transform.DOScale(Vector3.zero, 0.2f).onComplete = () =>
            {
                GameManager.instance.gameScene.showGaragePanel();
                Destroy(this.gameObject);
            };
        }
    }

    public void show()
    {
        this.gameObject.SetActive(true);
    }
}
