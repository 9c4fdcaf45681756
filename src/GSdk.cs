using UnityEngine;
using UnityEngine.UI;

public class GSdk : MonoBehaviour
{
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;
    public static GSdk instance;
    public delegate void MyEventCallBack();//声明委托事件
    public MyEventCallBack myEventCallBack;
    public static string BUTTON_CLICK_EVENT = "button_event_click_num";
    public static string AD_REQUEST_NUM = "ad_request_num";
    public static string AD_SHOW_NUM = "ad_show_num";
    private bool isShowGameEndAd; 
    private bool isAdCompleted; 


    private void Awake()
    {
        if (instance == null)
        {
            startCount();
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Init();
    }
    
    public void Init()
    {
        #if UNITY_ANDROID && !UNITY_EDITOR
		try
		{ 
			D.d("Init");
		    jc = new AndroidJavaClass("com.cocoa.ad.game.GGame");
		    if(jc == null)
		    {
		        Debug.Log("jc == null");
		    }
		    else
		    {
		        Debug.Log(jc);
		    }
			jo = jc.CallStatic<AndroidJavaObject>("getInstance");
		    if (jo == null)
		    {
		        Debug.Log("jo == null");
		    }
		    else
		    {
		        Debug.Log(jo);
		    }
		    AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		    AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		    jo.Call("setContext", currentActivity);
		    
		}
		catch (System.Exception e)
		{
		    D.d("SdkError --" + e);
		}

        #endif	

        if (!PreManager.isNoAd())
        {
            AdAvailable(Adsit.gameEndAdSiteStr);
            myQuestAndDisplay(Adsit.bannerAdSiteStr, null);
        }
        AdAvailable(Adsit.UnlockCarAdSiteStr);
        AdAvailable(Adsit.continueAdSiteStr);
        AdAvailable(Adsit.winACarAdSiteStr);
    }

    public void startCount() {
        isShowGameEndAd = false;
        Invoke("setShowGameEnd", 25f);
    }

    private void setShowGameEnd()
    {
        isShowGameEndAd = true;
        D.d("可以播放展示页面");
    }

    public void showGameEndAd()
    {
        if (isShowGameEndAd)
        {
            if (!PreManager.isNoAd())
            {
                myQuestAndDisplay(Adsit.gameEndAdSiteStr, null);
            }
            startCount();
        }
    }

    private void updateBanner() {
        if (!PreManager.isNoAd())
        {
            myQuestAndDisplay(Adsit.bannerAdSiteStr, null);
        }
    }

    public void setAdsiteVisible(string adSiteStr, bool b)
    {
        jo.Call("changeSiteVisibility", adSiteStr, (b == true? 0 : 1));
    }

    public bool AdAvailable(string adSite)
    {
        bool re = false;
        D.d("<color=#4FF626>AdAvailable</color>--" + adSite);
        #if !UNITY_EDITOR && UNITY_ANDROID
        re = jo.Call<bool>("adAvailable",adSite);
        #endif
        return re;
    }

    public void DisplayAd(string adSite)
    {
        if (AdAvailable(adSite))
        {
            #if !UNITY_EDITOR && UNITY_ANDROID
            D.d("<color=#4FF626>Display</color>--" + adSite);
            MyEvent(adSite, GSdk.AD_SHOW_NUM);
            jo.Call("displayAd",adSite);
            #endif
        }
        else
        {
            D.d("no ads show!!!!!-----");
        }
    }

    public void onAdAvailable(string param)
    {
        D.d("onAdAvailable---" + param);

        bool b = false;
        AdsitData data = JsonUtility.FromJson<AdsitData>(param);
        if (data.adSite == Adsit.gameEndAdSiteStr)
        {
            b = true;
        }
        else if (data.adSite == Adsit.UnlockCarAdSiteStr)
        {
            b = true;
        }
        else if (data.adSite == Adsit.winACarAdSiteStr)
        {
            b = true;
        }
        else if (data.adSite == Adsit.continueAdSiteStr)
        {
            b = true;
        }
        else if (data.adSite == Adsit.bannerAdSiteStr)
        {
            b = true;
        }
        if (b)
        {
        }
    }

    public void onAdClicked(string param)
    {
        D.d("onAdClicked---" + param);
    }

    public void onAdClosed(string param)
    {
        D.d("onAdClosed---" + param);
        if (isAdCompleted) {
        }
        isAdCompleted = false;
    }

    public void onAdPlayCompleted(string param)
    {
        D.d("----------------------onAdPlayCompleted---" + param);
        bool b = false;
        AdsitData data = JsonUtility.FromJson<AdsitData>(param);
        if (data.adSite == Adsit.gameEndAdSiteStr)
        {
            b = true;
        }
        else if (data.adSite == Adsit.continueAdSiteStr)
        {
            b = true;
        }
        else if (data.adSite == Adsit.winACarAdSiteStr)
        {
            b = true;
        }
        else if (data.adSite == Adsit.UnlockCarAdSiteStr)
        {
            b = true;
        }
        else if (data.adSite == Adsit.bannerAdSiteStr)
        {
            b = true;
        }

        isAdCompleted = b;
        if (b)
        {
            D.d("--------------adSite completed==="+ data.adSite);
            if (myEventCallBack != null ) {
                D.d("--------------adSite callback==="+ data.adSite);
                myEventCallBack();
            }
            myEventCallBack = null;//使用完毕后再置null
        }
    }

	public void myQuestAndDisplay(string adsiteStr, MyEventCallBack callBack){
        D.d("----------------myQuestAndDisplay="+adsiteStr);
        myEventCallBack = callBack;
        DisplayAd(adsiteStr);
    }

    public void MyEvent(string eventName, string eventType)
    {
        jo.Call("logEvent", eventName, eventType);
    }
}
