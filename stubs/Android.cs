// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass and AndroidJavaObject) and for
// the Java classes the game reaches through it: the ad SDK "com.cocoa.ad.game.GGame" and
// "com.unity3d.player.UnityPlayer". Not the SDK: every ad site is available, and a displayed ad
// reports onAdPlayCompleted, then onAdClosed, to the object named GSdk on later frames, as the SDK's
// UnitySendMessage does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;
        // The ad SDK's log of calls: method and first argument.
        public static List<string> calls = new List<string>();

        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add(methodName + " " + (args.Length > 0 ? args[0] : ""));
            if (className == "com.cocoa.ad.game.GGame" && methodName == "adAvailable") return (T)(object)true;
            if (className == "com.cocoa.ad.game.GGame" && methodName == "displayAd")
            {
                string param = "{\"adSite\":\"" + args[0] + "\"}";
                Engine.nextFrame.Add(() =>
                {
                    GameObject.Find("GSdk")?.SendMessage("onAdPlayCompleted", param);
                    Engine.nextFrame.Add(() => GameObject.Find("GSdk")?.SendMessage("onAdClosed", param));
                });
            }
            return default;
        }

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T CallStatic<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject(className);

        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(className + "." + fieldName);
    }
}
