/*
 * Runs the shop: a free card reward with a six-hour cooldown, paid card bundles and a no-ads
 * purchase. checkTime compares now with the claim time saved in PreManager, then either enables
 * the claim button or starts a per-second countdown in the hour, minute and second fields. Each
 * purchase registers a success callback on GameManager's iapManager, which hides the shop and
 * creates the cards, or refreshes the bought marker for no-ads. hide destroys the shop, and back
 * returns to the home panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class ShopCanvas : MonoBehaviour
{
    public Text timeText;
    public GameObject claimBtn;
    public Button timeCountBgBtn;
    private int hourTimeNum;
    private int minTimeNum;
    private int secTimeNum;
    public GameObject buyedObj;

    // Use this for initialization
    void Start()
    {
        checkTime();
        updateNoAd();
    }


    void updateNoAd ()
    {
        if (PreManager.isNoAd())
        {
            buyedObj.SetActive(true);
        }
        else
        {
            buyedObj.SetActive(false);
        }
    }
 

    void checkTime() {

        int dateTimeSec = PreManager.ConvertDateTimeToSecInt(DateTime.Now);
        // Both times are whole seconds from ConvertDateTimeToSecInt. The difference is split into
        // hours, minutes and seconds, for example 7384 gives 2h 3min 4s.
        int diffSec = dateTimeSec - PreManager.getTimeSec();
     
        int hour = (int)Mathf.Floor(diffSec / 3600f);
        int min = (int)Mathf.Floor(((diffSec) - (hour * 60*60))/60f);
        int sec = (diffSec) - hour * 60*60-min*60;
      

        D.d(dateTimeSec + "_" + diffSec + "hhhhhh--" + hour+"_"+min+"_"+sec);

        if (hour >= 6)
        {
            claimBtn.SetActive(true);
            timeText.gameObject.SetActive(false);
            timeCountBgBtn.interactable=true;
        }
        else
        {
            timeCountBgBtn.interactable = false;

            // The fields hold the time left in six hours: 2h 3min 4s elapsed gives 3, 56 and 55.
            // The immediate countSec call shows 03:56:54 before the repeating 1s ticks begin.
            hourTimeNum = 5 - hour;
            minTimeNum = 59 - min;
            secTimeNum = 59 - sec;

            claimBtn.SetActive(false);
            timeText.gameObject.SetActive(true);
            countSec();
            InvokeRepeating("countSec", 1f, 1f);

        }
    }
    /// <summary>
    /// Clamps at zero instead of going negative.
    /// </summary>
    void countHour()
    {
        hourTimeNum--;
        if (hourTimeNum<0)
        {
            hourTimeNum = 0;

        }
    }

    /// <summary>
    /// Borrows an hour when the minutes run out. With no hours left, the minutes stay at 0.
    /// </summary>
    void countMin()
    {
        minTimeNum--;
        if (minTimeNum < 0) {
            if (hourTimeNum > 0)
            {
                minTimeNum = 59;
                countHour();
            }
            else
            {
                minTimeNum = 0;
            }
        }
        
    }
    void countSec()
    {
        secTimeNum--;
        // A seconds underflow at 0 hours and 0 minutes ends the countdown: the claim button
        // appears and all invokes on this object stop. Otherwise a minute is borrowed.
        if (secTimeNum < 0)
        {
            if (hourTimeNum == 0&&minTimeNum==0)
            {
                claimBtn.SetActive(true);
                timeText.gameObject.SetActive(false);
                timeCountBgBtn.interactable = true;
                CancelInvoke();
            }
            else
            {
                secTimeNum = 59;
                countMin();
            }

            
        }
        // Each field is padded to two digits, for example 5, 7 and 9 become 05:07:09.
        string str = string.Empty;
        if (hourTimeNum < 10)
        {
            str += "0";
        }
        str += hourTimeNum + ":";
        if (minTimeNum < 10)
        {
            str +="0";
        }
        str += minTimeNum + ":";
        if (secTimeNum < 10)
        {
            str += "0";
        }
        str += secTimeNum;
        timeText.text = str;
    }
    public void getPrizeCard(int num)
    {
        // Saving the current time restarts the six-hour cooldown before the cards are granted.
        saveCurrentTime();
        hide();
        GameManager.instance.gameScene.showAndCreateCard(num);

    }

    public void buyBestOffer ()
    {
        SoundManager.instance.play(0);
        GameManager.instance.iapManager.myBuy25Card();
        // The success callback is set after the buy call, so it only runs if iapManager reports
        // success after myBuy25Card returns. Each purchase button overwrites the callback set by
        // the previous one.
        GameManager.instance.iapManager.buySuccessCallBack = buyBestOfferCallBack;
    }
    void buyBestOfferCallBack()
    {
        hide();
        GameManager.instance.gameScene.showAndCreateCard(25);
    }

    public void buyBoudle3 ()
    {
        SoundManager.instance.play(0);

        GameManager.instance.iapManager.myBuy75Card();
        GameManager.instance.iapManager.buySuccessCallBack = buyBoudle3CallBack;
    }

    public void buyBoudle3CallBack ()
    {
        hide();
        GameManager.instance.gameScene.showAndCreateCard(75);
    }

    public void buyNoAds ()
    {
        SoundManager.instance.play(0);
        GameManager.instance.iapManager.myBuyNoAds();
        GameManager.instance.iapManager.buySuccessCallBack = buyNoAdsCallBack;
    }

    void buyNoAdsCallBack ()
    {
        updateNoAd();
    }
    public void hide()
    {
        SoundManager.instance.play(0);
        Destroy(gameObject);

    }

    public void show ()
    {
        gameObject.SetActive(true);

    }

    // Update is called once per frame
    void Update()
    {
 
	}

    void saveCurrentTime ()
    {
        PreManager.setTimeSec(PreManager.ConvertDateTimeToSecInt(DateTime.Now));
    }

    public void back ()
    {
        SoundManager.instance.play(0);
        hide();
        GameManager.instance.gameScene.homeCanvas.show();
        GameManager.instance.gameScene.homeCanvas.showHomePanel();
    }
}
