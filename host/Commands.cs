using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player's commands: wait, press, down/move/up, pause/resume, screen and quit (see README.md).
/// </summary>
public static class Commands
{
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Ready");
        EngineHost.Step();
    }

    /// <summary>Runs one command line; false on quit.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        float number = 0f;
        if (words[0] == "press" && words.Length < 3 || (words[0] == "wait" || words[0] == "down" || words[0] == "move")
            && (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number)))
        {
            Console.WriteLine("can't read: " + line);
            return true;
        }
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                EngineHost.Run(number);
                break;
            case "down":
            case "move":
                EngineHost.Pointer(true, number);
                break;
            case "up":
                EngineHost.Pointer(false, Input.mousePosition.x / Screen.width);
                break;
            case "pause":
            case "resume":
                EngineHost.ApplicationPause(words[0] == "pause");
                break;
            case "press":
                Press(words[1], words[2], words.Length > 3 ? words[3] : null);
                break;
            case "screen":
                PrintScreen();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>The two public calls that the game offers and that no button reaches: the back action and the rate popup.</summary>
    static readonly string[] Unbuttoned = { "GameInfo.ClosePopup", "UIReady.ShowRatePopup" };

    /// <summary>
    /// What a button's click does: the public method of that component of the active object, called only
    /// when a button on screen (active and interactable) is wired to it, or for one of the unbuttoned calls.
    /// </summary>
    static void Press(string objectName, string call, string arg)
    {
        GameObject go = GameObject.Find(objectName);
        int dot = call.LastIndexOf('.');
        Type type = go == null || dot < 0 ? null : typeof(Player).Assembly.GetTypes().FirstOrDefault(t => t.Name == call.Substring(0, dot));
        Component component = type == null ? null : go.GetComponent(type);
        string name = call.Substring(dot + 1);
        bool wired = component != null && (Unbuttoned.Contains(call)
            || UnityEngine.Object.FindObjectsOfType<Selectable>().Any(b => b.interactable && b.clickTarget == component && b.clickMethod == name));
        MethodInfo method = wired ? type.GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= (arg == null ? 0 : 1)
            && m.GetParameters().Count(p => !p.IsOptional) <= (arg == null ? 0 : 1)) : null;
        object[] args = method == null ? null : Arguments(method, arg);
        if (args == null)
        {
            Console.WriteLine("not a button on screen: " + call);
            return;
        }
        method.Invoke(component, args);
    }

    /// <summary>ARG read as the method's parameter (int, float, bool or text), or its default; null when it can't be read.</summary>
    static object[] Arguments(MethodInfo method, string arg)
    {
        try
        {
            return method.GetParameters().Select(p => arg == null ? p.DefaultValue : Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        }
        catch (FormatException)
        {
            return null;
        }
    }

    /// <summary>The active scene, the open screens and popups, every active text, the disabled buttons, the camera's colour and the player.</summary>
    static void PrintScreen()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        UI ui = MonoSingleton<UI>.Instance;
        if (ui != null)
        {
            var open = typeof(UI).GetFields().Where(f => f.GetValue(ui) is Component c && c != null && c.gameObject.activeInHierarchy).Select(f => f.Name);
            Console.WriteLine("open: " + string.Join(", ", open));
        }
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text.Length > 0))
            Console.WriteLine("text: " + Path(text.transform) + " = " + text.text);
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => !b.interactable))
            Console.WriteLine("disabled: " + Path(button.transform));
        if (Camera.main != null)
            Console.WriteLine("camera: #" + Hex(Camera.main.backgroundColor));
        if (Player.Instance != null)
            Console.WriteLine("player: colour " + Player.Instance.sphere.tag + ", score " + (int)MonoSingleton<GameInfo>.Instance.Score + ", road " + Player.Instance.Track);
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    static string Hex(Color c)
    {
        return string.Concat(new[] { c.r, c.g, c.b }.Select(v => ((int)Math.Round(v * 255)).ToString("X2")));
    }
}
