/*
 * Holds global tuning values and tag names as static fields, and wraps PlayerPrefs to persist
 * player progress, settings and timers under fixed string keys. Per-car keys are a prefix followed
 * by the car id. Getters supply defaults when a key is absent, so a fresh install reads level 0,
 * sound and shake on, no cars unlocked and isNoAd false.
 */
using System;
using UnityEngine;

public class PreManager : MonoBehaviour
{
    public static float BASE_GRID_LENGTH = 1.3519999f;
    /// <summary>
    /// Static and writable, so any change to GRID_LENGTH affects every slot laid out afterwards.
    /// </summary>
    public static float GRID_LENGTH = BASE_GRID_LENGTH;
    public static float angularVelocity = 2.5f;

    public static float medium_force_1 = 3.8f;
    public static float medium_force_2 = 3.75f;
    public static float medium_force_3 = 3.65f;

    public static float mini_force_1 = 3.8f;
    public static float mini_force_2 = 3.75f;
    public static float mini_force_3 = 4.65f;

    public static float big_force_1 = 3.7f;
    public static float big_force_2 = 3.3f;
    public static float big_force_3 = 3.65f;


    public static float speed_1 = 4f;
    public static float speed_2 = 5f;
    public static float speed_3 = 5.6f;

    public static int PRIZE_UNLOCK_ADD_COMMON = 6;
    public static int PRIZE_UNLOCK_ADD_RARE = 9;
    public static int PRIZE_UNLOCK_ADD_EPIC = 18;

    public static string ROLE_CAR = "RoleCar";
    public static string OTHER_CAR = "OtherCar";
    public static string BOUND_BOX = "BoundBox";
    public static string PARK_CUBE = "ParkCube";
    public static string PARKGROUND = "ParkGround";
    public static string OTHER_OBSTACLE = "OtherObstacle";
    public static string ARROW_SIGN = "ArrowSign";
    public static string ROAD_SIDE_END = "RoadSideEnd";




    public static void setGarageTopCarId(int posIndex,int carId)
    {
        PlayerPrefs.SetInt("garage_" + posIndex, carId);
    }

    public static int getGarageTopCarId(int posIndex)
    {
        // Returns -1 when no car was stored for that position.
        return PlayerPrefs.GetInt("garage_" + posIndex, -1);
    }

    // level
    public static void setLevelIndex(int levelIndex)
    {
        PlayerPrefs.SetInt("level", levelIndex);
    }

    public static int getLevelIndex()
    {
        return PlayerPrefs.GetInt("level", 0);
    }

    #region CARS
    public static int getCarEarnMoney(int id,int defaultMoney)
    {
        return PlayerPrefs.GetInt("earnmoney_" + id, defaultMoney);
    }

    public static void setCarEarnMoney(int id,int earnMoney)
    {
        PlayerPrefs.SetInt("earnmoney_" + id, earnMoney);
    }

    public static bool isCarUnlock(int carId)
    {
        return PlayerPrefs.GetInt("carunlock_" + carId, 0) > 0;
    }

    public static void setCarUnlock(int carId,bool unLock)
    {
        PlayerPrefs.SetInt("carunlock_" + carId, unLock ? 1 : 0);
    }

    public static bool isCarInGarage(int carId)
    {
        // Stored inverted: 0 means in the garage, so a car with no key counts as in the garage.
        return PlayerPrefs.GetInt("caringarage_" + carId, 0) == 0;
    }

    public static void setCarInGarage(int carId, bool b)
    {
        PlayerPrefs.SetInt("caringarage_" + carId, b ? 0 : 1);
    }

    public static void setCarEarn(int carId, int earnNum)
    {
        PlayerPrefs.SetInt("carearn_" + carId, earnNum);
    }

    public static int getCarEarn(int carId)
    {
        // Stored earnings plus a bonus for each unlock. For example, a type 1 car unlocked twice
        // with 10 stored gives 10 + 2 * 9 = 28.
        int unlockPrize = getCarUnlockNum(carId) * getSameCardPrizeByType(GameManager.instance.carParas[carId].type);
        return PlayerPrefs.GetInt("carearn_" + carId) + unlockPrize;
    }

    public static int getCarUnlockNum(int carId)
    {
        return PlayerPrefs.GetInt("carunlocknum_" + carId, 0);
    }

    public static void setCarUnlockNum(int carId, int unlockNum)
    {
        PlayerPrefs.SetInt("carunlocknum_" + carId, unlockNum);
    }
    #endregion


    public static bool isShakeOn()
    {
        return PlayerPrefs.GetInt("shake", 1) > 0;
    }

    public static void setShake(bool b)
    {
        PlayerPrefs.SetInt("shake", b ? 1 : 0);
    }

    public static bool isSoundOn()
    {
        return PlayerPrefs.GetInt("sound", 1) > 0;
    }

    public static void setSound(bool b)
    {
        PlayerPrefs.SetInt("sound", b ? 1 : 0);
    }

    public static int getSameCardPrizeByType(int type)
    {
        if (type == 0)
        {
            return PRIZE_UNLOCK_ADD_COMMON;
        }
        else if (type == 1)
        {
            return PRIZE_UNLOCK_ADD_RARE;
        }
        else if (type == 2)
        {
            return PRIZE_UNLOCK_ADD_EPIC;
        }
        // Any type other than 0, 1 or 2 falls back to the common bonus.
        return PRIZE_UNLOCK_ADD_COMMON;
    }


    public static void setTimeDay(int n)
    {
        PlayerPrefs.SetInt("timeday", n);
    }

    public static int getTimeDay()
    {
        return PlayerPrefs.GetInt("timeday");
    }

    public static void setTimeSec(int n)
    {
        PlayerPrefs.SetInt("timesec", n);
    }

    public static int getTimeSec()
    {
        return PlayerPrefs.GetInt("timesec");
    }

    public static int ConvertDateTimeToSecInt(DateTime time)
    {
        // DateTime(1970,1,1) has unspecified kind, which ToLocalTime treats as UTC. localEpoch is
        // therefore the Unix epoch in local time, and subtracting it from a local time gives
        // seconds since the epoch, truncated to int.
        DateTime localEpoch = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)((time - localEpoch).TotalMilliseconds / 1000);
    }

    public static bool isNoAd()
    {
        return PlayerPrefs.GetInt("noad", -1) > 0;
    }

    public static void setNoAd(bool b)
    {
        // True is stored as 1 and false as -1, matching the -1 default that isNoAd reads.
        PlayerPrefs.SetInt("noad", b ? 1 : -1);
    }

    public static bool isShopTipTrue()
    {
        int curSec = ConvertDateTimeToSecInt(DateTime.Now);
        // With no saved timesec the getter returns 0, so the interval is the whole epoch time and
        // the result is true.
        int timeInterval = curSec - getTimeSec();
        int hours = (int)Mathf.Floor((float)timeInterval / 3600);
        // Whole hours are floored, so 21599 seconds gives 5 and false, while 21600 gives 6 and
        // true.
        return hours >= 6;
    }
    public static int getArrowSignTipNum()
    {
        // Below 2 the tutorial layout is still shown on the first segment.
        return PlayerPrefs.GetInt("arrowtip", 0);
    }

    public static void setArrowSignTipNum(int n)
    {
        PlayerPrefs.SetInt("arrowtip", n);
    }
}
