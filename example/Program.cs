// The host's player: loads the scene, then runs its frames on commands typed one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public const string Help =
        "click NAME | key KEY | mouse X Y | wait SECONDS | send NAME METHOD | select NAME VALUE | show";

    public static void Run(string line)
    {
        // Splitting drops empty entries, so runs of spaces collapse and a blank line returns here
        // without running a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Everything after the command, rejoined with single spaces, so "click Main Camera" finds
        // "Main Camera"; a name typed with doubled spaces still matches, since the spaces
        // collapse.
        string rest = string.Join(' ', words.Skip(1));
        // For "send Suspect 1A OnMouseDown", name is "Suspect 1A" and last is "OnMouseDown"; with
        // a single word, last is the command itself.
        string name = string.Join(' ', words.Skip(1).SkipLast(1)), last = words[^1];
        switch (words[0])
        {
            case "click": Engine.Click(Find(rest)); break;
            case "key": Engine.Key(Enum.Parse<KeyCode>(rest, ignoreCase: true)); break;
            // Only words 1 and 2 are read: extra words are ignored, and fewer throw
            // IndexOutOfRangeException, which Main prints.
            case "mouse": Engine.MoveMouse(Number(words[1]), Number(words[2])); break;
            // Engine.Run rounds to whole 1/60 s frames: wait 0.5 runs 30 frames, wait 0.001 runs
            // none.
            case "wait": Engine.Run(Number(rest)); break;
            case "send": Find(name).SendMessage(last); break;
            case "select": Find(name).GetComponent<TMP_Dropdown>().value = int.Parse(last); break;
            case "show": Console.Write(Show()); break;
            default: throw new ArgumentException("commands: " + Help);
        }
    }

    /// <summary>Each active object: name, pose, and what it shows; then the cursor.</summary>
    public static string Show()
    {
        var s = new StringBuilder();
        foreach (var go in Engine.objects.Where(g => g.activeInHierarchy))
        {
            Transform t = go.transform;
            s.Append($"{go.name}: position {t.position} rotation {t.rotation.eulerAngles}");
            // Scale is printed only when it strays from (1, 1, 1) by more than 0.005, which keeps
            // most lines short.
            if ((t.localScale - Vector3.one).magnitude > 0.005f) s.Append($" scale {t.localScale}");
            // Newlines are escaped so each object stays on one output line.
            if (go.GetComponent<TMP_Text>() is TMP_Text text) s.Append($" text \"{text.text.Replace("\n", "\\n")}\" alpha {text.alpha:0.##}");
            if (go.GetComponent<Image>() is Image image) s.Append($" image alpha {image.color.a:0.##}");
            if (go.GetComponent<CanvasGroup>() is CanvasGroup group) s.Append($" group alpha {group.alpha:0.##}");
            if (go.GetComponent<Light>() is Light light) s.Append($" light {light.intensity:0.##}");
            s.AppendLine();
        }
        return s.AppendLine($"cursor {Cursor.lockState}, visible {Cursor.visible}").ToString();
    }

    static GameObject Find(string name) =>
        GameObject.Find(name) ?? throw new ArgumentException($"no active object named \"{name}\"");

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}

static class Program
{
    static void Main()
    {
        // Interpolated numbers and vectors use the current culture, so this makes them print with
        // dots whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Load();
        Console.WriteLine("Scene loaded. " + Commands.Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A failing command prints its message and the loop reads on; exceptions thrown inside
            // behaviours and coroutines are logged by Engine and never reach here.
            try { Commands.Run(line); }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
