// The start: builds the scene, then reads commands, one a line, until "quit" or the end of input.
// Each command is given in one frame, then the game runs half a second and the screen is printed.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns one text command into simulated input, and prints the visible screen as text. Main drives
/// both.
/// </summary>
public static class Commands
{
    /// <summary>Gives one command; false when the game has ended.</summary>
    public static bool Run(Scene scene, string line)
    {
        // Splitting drops repeated spaces. A blank line returns true at once with no frame run,
        // and Main prints nothing for it.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // With only one word, arg is empty, so "tap" alone matches neither guarded case and falls
        // through to the unknown-command message.
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "quit": Engine.Quit(); return false;
            case "a": Engine.PressKey(KeyCode.A); break;
            case "d": Engine.PressKey(KeyCode.D); break;
            case "p": Engine.PressKey(KeyCode.P); break;
            case "v": Engine.PressKey(KeyCode.V); break;
            case "n": Engine.PressKey(KeyCode.N); break;
            case "back": Engine.PressKey(KeyCode.Escape); break;
            // Screen.width and Screen.height are ints, so the point uses integer division: on a
            // 1080 by 1920 screen, left is (270, 960) and right is (810, 960).
            case "tap" when arg == "left": Engine.BeginTouch(new Vector2(Screen.width / 4, Screen.height / 2)); break;
            case "tap" when arg == "right": Engine.BeginTouch(new Vector2(Screen.width * 3 / 4, Screen.height / 2)); break;
            case "click":
                if (!scene.buttons.TryGetValue(arg, out var button)) { Console.WriteLine("No button " + arg); return true; }
                // A click reaches only a button whose object and all of its parents are active, so
                // a button on a hidden menu reports itself as off screen.
                if (!button.button.activeInHierarchy) { Console.WriteLine("The " + arg + " button is not on screen"); return true; }
                button.click();
                break;
            case "drag":
                if (!scene.shop.gameObject.activeInHierarchy) { Console.WriteLine("The shop is not on screen"); return true; }
                scene.shop.OnBeginDrag(new PointerEventData());
                // float.Parse throws FormatException for a missing or non-numeric amount. The same
                // holds for "wait".
                scene.shop.container.anchoredPosition += new Vector2(float.Parse(arg, CultureInfo.InvariantCulture), 0);
                // One frame passes between moving the content and ending the drag, so the drag end
                // sees the new position.
                Engine.Frame();
                scene.shop.OnEndDrag(new PointerEventData());
                break;
            case "wait":
                // wait advances only the given seconds. It skips the input frame and the half
                // second that the other commands get.
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return !Engine.QuitRequested;
            default: Console.WriteLine("Unknown command: " + line); return true;
        }
        // The frame delivers the input first. The half second then lets its effects play out
        // before Show prints.
        Engine.Frame();
        Engine.Run(0.5f);
        return !Engine.QuitRequested;
    }

    /// <summary>Each active, visible Text as "name: text", then the player.</summary>
    public static string Show(Scene scene)
    {
        var sb = new StringBuilder();
        Texts(scene.canvas, sb);
        Transform p = scene.player.transform;
        // mesh?.name appends nothing when the filter has no mesh.
        sb.Append("player: ").Append(p.position).Append(" skin ").Append(scene.player.meshFilter.mesh?.name).Append('\n');
        return sb.ToString();
    }

    static void Texts(Transform t, StringBuilder sb)
    {
        // An inactive object hides its whole subtree, so the recursion stops there.
        if (!t.gameObject.activeInHierarchy) return;
        Text text = t.GetComponent<Text>();
        // Labels made with zero alpha count as hidden until something raises their alpha above
        // 0.01.
        if (text != null && text.enabled && text.color.a > 0.01f) sb.Append(t.name).Append(": ").Append(text.text).Append('\n');
        foreach (Transform child in t) Texts(child, sb);
    }
}

public static class Program
{
    public static void Main()
    {
        Scene scene = Scene.Build();
        // Half a second runs before the first print, so the first screen shows the scene after
        // startup.
        Engine.Run(0.5f);
        Console.Write(Commands.Show(scene));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            bool going = Commands.Run(scene, line);
            // The echo prints for every line, the screen only for non-blank lines. After "quit"
            // the screen still prints once, and then Main returns.
            if (line.Trim().Length > 0) Console.Write(Commands.Show(scene));
            if (!going) return;
        }
        // Reaching the end of input quits the engine, just as "quit" does.
        Engine.Quit();
    }
}
