// The start: launches the game as the phone would, then takes typed commands, one a line:
// wait S, down, up, click Type[.method] [arg], show. The end of input saves PlayerPrefs and ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// The engine is reset before the prefs file is read, and the prefs are loaded before
    /// World.Launch builds and loads GameScene, so the scene's first build can already read them.
    /// </summary>
    public static void Launch(string prefsFile)
    {
        Engine.Reset();
        PlayerPrefs.Load(prefsFile);
        World.Launch();
    }

    public static string Execute(string line)
    {
        // Splitting on spaces with empty entries removed lets extra spacing through: "  wait   2 "
        // becomes the two words wait and 2, and a blank line gives no words and no reply.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "wait":
                // The seconds are parsed with the invariant culture, so a dot is the decimal
                // separator on any machine: wait 0.5 runs the engine for half a second.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "";
            case "down":
                // A press is followed by exactly one Engine.Frame call rather than a timed run; up
                // does the same for the release.
                Engine.Press();
                Engine.Frame();
                return "";
            case "up":
                Engine.Release();
                Engine.Frame();
                return "";
            case "click":
                return Click(words[1], words.Skip(2).ToArray());
            case "show":
                return Show();
        }
        return "unknown command: " + line + "\n";
    }

    // The README's buttons: for each click, the objects a player touches for it, by the end of their
    // paths; "" is the object that carries the script (an event trigger, or a card's own button).
    static readonly Dictionary<string, string[]> buttons = new Dictionary<string, string[]>
    {
        ["GRPD.closeGPDRPanel"] = new[] { "Accept" },
        ["StartTipCanvas.hide"] = new[] { "GetIt" },
        ["HomeCanvas.onTap"] = new[] { "TapToPlay" },
        ["HomeCanvas.onShopClick"] = new[] { "ShopButton" },
        ["GameScene.showGaragePanel"] = new[] { "GarageButton" },
        ["HomeCanvas.showSetting"] = new[] { "SettingButton" },
        ["GameScene.showWatchWinACarAd"] = new[] { "WatchAdWinACarSide", "WatchAdWinACarButton" },
        ["GameScene.showWinACarPanel"] = new[] { "WinACarButton" },
        ["HomeCanvas.watchContinueAd"] = new[] { "ContinueButton" },
        ["HomeCanvas.noThanks"] = new[] { "NoThanks" },
        ["HomeCanvas.tryAgainClick"] = new[] { "TryAgainButton" },
        ["IAPManager.myBuyNoAds"] = new[] { "NoAdsButton" },
        ["ParkingTipCanvas.onMouseDown"] = new[] { "" },
        ["ParkingTipCanvas.onMouseUp"] = new[] { "" },
        ["WinACarCanvas.selectWinCar"] = new[] { "StopButton" },
        ["WinACarCanvas.claim"] = new[] { "GetItButton" },
        ["WinACarCanvas.showWatchAdWinACar"] = new[] { "WatchAdButton" },
        ["WinNCarsCanvas.onDown"] = new[] { "WinNCarsCanvas(Clone)/Tap" },
        ["WinNCarsCanvas.getIt"] = new[] { "GetButton" },
        ["MyCarCard.onClick"] = new[] { "" },
        ["GarageCanvas.onSelectedCarCardShowPanelClick"] = new[] { "SelectedCarShowPanel" },
        ["GarageCanvas.back"] = new[] { "GarageCanvas(Clone)/BackButton" },
        ["RemoveMask.removeHoleMask"] = new[] { "" },
        ["ShopCanvas.getPrizeCard"] = new[] { "ClaimButton" },
        ["ShopCanvas.buyBestOffer"] = new[] { "BestOffer" },
        ["ShopCanvas.buyBoudle3"] = new[] { "Bundle" },
        ["ShopCanvas.buyNoAds"] = new[] { "ShopCanvas(Clone)/NoAds" },
        ["ShopCanvas.back"] = new[] { "ShopCanvas(Clone)/BackButton" },
        ["Setting.onShakeClick"] = new[] { "ShakeLeft" },
        ["Setting.onSoundClick"] = new[] { "SoundLeft" },
        ["Setting.policy"] = new[] { "Policy" },
        ["Setting.noAds"] = new[] { "SettingCanvas(Clone)/NoAds" },
        ["Setting.hide"] = new[] { "Close" },
        ["HomeCanvas.addLevelIndex"] = new[] { "NextLevel" },
        ["GameScene.backToGame"] = new[] { "BackToGame" },
        ["GameScene.repeatGame"] = new[] { "Repeat" },
    };

    // What a button or event trigger calls: Type.method on the first active object with that
    // script, or Type[i].method on the i-th of them, only while a player could touch it.
    static string Click(string target, string[] args)
    {
        // For MyCarCard[2].onClick the last dot is at 12, the bracket check finds [ at 9, reads
        // the digit between the brackets as index 2 and cuts typeName to MyCarCard; without
        // brackets index stays 0, the first object found.
        int dot = target.LastIndexOf('.'), index = 0;
        string typeName = target.Substring(0, dot);
        if (typeName.EndsWith("]"))
        {
            int open = typeName.IndexOf('[');
            index = int.Parse(typeName.Substring(open + 1, typeName.Length - open - 2));
            typeName = typeName.Substring(0, open);
        }
        // The index is left out again here, so MyCarCard[2].onClick and MyCarCard.onClick both
        // look up MyCarCard.onClick in the table.
        string call = typeName + target.Substring(dot);
        if (!buttons.TryGetValue(call, out string[] touched)) return "no button calls " + call + "\n";
        Type type = typeof(GameManager).Assembly.GetType(typeName);
        UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(type);
        // One listed object on screen is enough, so GameScene.showWatchWinACarAd works from either
        // of its two buttons; an index past the number of objects found gets the same reply as a
        // hidden button.
        if (index >= found.Length || !touched.Any(name => OnScreen(name, ((Component)found[index]).transform))) return "not on screen: " + call + "\n";
        // Among public methods of that name, the first whose parameter count equals the number of
        // extra words is taken, which is how overloads are told apart.
        MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length);
        if (method == null) return "no method " + target + "\n";
        // Each word is converted to its parameter's type with the invariant culture, so click
        // Type.method 3 passes 3 to an int parameter.
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // An exception thrown inside the game's method arrives wrapped by reflection; the inner
        // exception becomes the reply, and the session goes on reading commands.
        try
        {
            method.Invoke(found[index], values);
        }
        catch (TargetInvocationException e)
        {
            return e.InnerException + "\n";
        }
        return "";
    }

    // Whether the named object (or, for "", the script's own) is active, can be pressed and is not
    // scaled to nothing.
    static bool OnScreen(string name, Transform own) =>
        (name == "" ? new[] { own } : UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => ("/" + Path(t)).EndsWith("/" + name))).Any(t =>
            t.gameObject.activeInHierarchy && t.GetComponent<Button>()?.interactable != false && t.lossyScale.x != 0);

    /// <summary>
    /// Gives the full path from the root, such as GarageCanvas(Clone)/BackButton. OnScreen puts a
    /// slash before both the path and the wanted name, so BackButton matches only a whole last
    /// segment, and a canvas prefix picks one of several same-named buttons, as with NoAds or
    /// BackButton.
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    public static string Show()
    {
        var sb = new StringBuilder();
        GameManager gm = GameManager.instance;
        GameScene scene = gm.gameScene;
        // The level is printed counting from one.
        sb.AppendLine($"time {Time.time:F2} s, time scale {Time.timeScale}, state {gm.gameState}, level {PreManager.getLevelIndex() + 1}, money ${scene.getMakeMoneyNum()} of ${scene.getNeedMoneyNum()}");
        MyCarRole car = gm.gameBoard.myCar;
        if (car != null && car.gameObject.activeInHierarchy)
        {
            Vector3 p = car.transform.position;
            sb.AppendLine($"car {car.carId} at x {p.x:F2}, z {p.z:F2}, heading {car.transform.eulerAngles.y:F0}, speed {car.rigidBody.velocity.magnitude:F2}");
            Vector3 bay = gm.gameBoard.myRoadSegs.getNextParkPos(p.z);
            // A z of 100000 or more from getNextParkPos is taken as no free bay ahead, and no bay
            // line is written.
            if (bay.z < 100000)
            {
                // The bay's z is its near end and half a grid length further is its centre; the
                // distance printed is centre minus the car's z, negative once the car is past. An
                // x of exactly 0 counts as left.
                float centre = bay.z + PreManager.GRID_LENGTH * 0.5f;
                sb.AppendLine($"free bay ahead on the {(bay.x <= 0 ? "left" : "right")}, centre z {centre:F2}, {centre - p.z:F2} ahead");
            }
        }
        // TextMeshPro texts are listed before legacy UI texts, each with its full path; line
        // breaks are written as \n so each text stays on one output line.
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Concat<UnityEngine.Object>(UnityEngine.Object.FindObjectsOfType<Text>()))
        {
            var c = (Component)o;
            string text = o is TMP_Text tmp ? tmp.text : ((Text)o).text;
            // A text scaled to nothing is not on screen yet.
            if (!string.IsNullOrEmpty(text) && c.transform.lossyScale.x != 0) sb.AppendLine("  " + Path(c.transform) + ": " + text.Replace("\n", "\\n"));
        }
        return sb.ToString();
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Launch(args.Length > 0 ? args[0] : "parking.prefs");
        string line;
        // Commands are read until the input ends; each is echoed after "> " before its reply, so
        // the output reads as a transcript.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Host.Execute(line));
        }
        // Prefs are written once, after the last command.
        PlayerPrefs.Save();
    }
}
