// The start: launches the game as the phone would, then takes typed commands, one a line:
// wait S, down, up, click Type[.method] [arg], show. The end of input saves PlayerPrefs and ends.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static void Launch(string prefsFile)
    {
        Engine.Reset();
        PlayerPrefs.Load(prefsFile);
        World.Launch();
    }

    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "";
            case "down":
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

    // What a button or event trigger calls: Type.method on the first active object with that
    // script, or Type[i].method on the i-th of them.
    static string Click(string target, string[] args)
    {
        int dot = target.LastIndexOf('.'), index = 0;
        string typeName = target.Substring(0, dot);
        if (typeName.EndsWith("]"))
        {
            int open = typeName.IndexOf('[');
            index = int.Parse(typeName.Substring(open + 1, typeName.Length - open - 2));
            typeName = typeName.Substring(0, open);
        }
        Type type = typeof(GameManager).Assembly.GetType(typeName);
        UnityEngine.Object[] found = type == null ? new UnityEngine.Object[0] : UnityEngine.Object.FindObjectsOfType(type);
        if (index >= found.Length) return "nothing active with " + typeName + "\n";
        MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length);
        if (method == null) return "no method " + target + "\n";
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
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

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    public static string Show()
    {
        var sb = new StringBuilder();
        GameManager gm = GameManager.instance;
        GameScene scene = gm.gameScene;
        sb.AppendLine($"time {Time.time:F2} s, time scale {Time.timeScale}, state {gm.gameState}, level {PreManager.getLevelIndex() + 1}, money ${scene.getMakeMoneyNum()} of ${scene.getNeedMoneyNum()}");
        MyCarRole car = gm.gameBoard.myCar;
        if (car != null && car.gameObject.activeInHierarchy)
        {
            Vector3 p = car.transform.position;
            sb.AppendLine($"car {car.carId} at x {p.x:F2}, z {p.z:F2}, heading {car.transform.eulerAngles.y:F0}, speed {car.rigidBody.velocity.magnitude:F2}");
            Vector3 bay = gm.gameBoard.myRoadSegs.getNextParkPos(p.z);
            if (bay.z < 100000)
            {
                float centre = bay.z + PreManager.GRID_LENGTH * 0.5f;
                sb.AppendLine($"free bay ahead on the {(bay.x <= 0 ? "left" : "right")}, centre z {centre:F2}, {centre - p.z:F2} ahead");
            }
        }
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
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Host.Execute(line));
        }
        PlayerPrefs.Save();
    }
}
