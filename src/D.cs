/*
 * Sends objects and strings to Debug.Log only while the static isLog switch is true.
 */
using UnityEngine;

public class D
{
    static bool isLog = true;

    public static void d(UnityEngine.Object obj) 
    {
        if (isLog)
        {
            Debug.Log(obj);
        }
    }

    public static void d(string str)
    {
        if (isLog)
        {
            Debug.Log(str);
        }
    }
}
