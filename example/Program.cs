// The engine's part: creates the GameBootstrap, runs frames, and plays the player's input from standard input,
// one command a line, printing the screen (the Canvas's active texts and buttons) after each.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

GameObject root = new GameObject("GameBootstrap");
root.SetActive(false);
GameBootstrap bootstrap = root.AddComponent<GameBootstrap>();
if (args.Length > 0)
{
    bootstrap.players = args.ToList();
}
root.SetActive(true);

PropertiesUI propertiesUi = UnityEngine.Object.FindObjectOfType<PropertiesUI>();
Transform canvas = propertiesUi.transform.parent;
EngineLoop.Run(1f);
PrintScreen(canvas);

string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    string[] words = line.Trim().Split(' ', 3);
    float seconds = 1f;
    try
    {
        switch (words[0])
        {
            case "roll":
                propertiesUi.SetRollMouseDown(true);
                EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                propertiesUi.SetRollMouseDown(false);
                break;
            case "key":
                Input.Press(Enum.Parse<KeyCode>(words[1]));
                break;
            case "click":
                Find<Button>(canvas, words[1]).onClick.Invoke();
                break;
            case "type":
                TMP_InputField field = Find<TMP_InputField>(canvas, words[1]);
                field.text = words.Length > 2 ? words[2] : "";
                field.onEndEdit.Invoke(field.text);
                break;
            case "wait":
                seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("Error: " + e.Message);
    }
    EngineLoop.Run(seconds);
    PrintScreen(canvas);
}

// Each active text as "Path/From/Canvas: text" and each active button as "[Name]", in hierarchy order.
static void PrintScreen(Transform canvas)
{
    Console.WriteLine("== screen ==");
    Print(canvas, "");
}

static void Print(Transform node, string path)
{
    foreach (Transform child in node)
    {
        if (!child.gameObject.activeSelf) { continue; }
        string childPath = path + child.name;
        TMP_Text text = child.GetComponent<TMP_Text>();
        if (text != null) { Console.WriteLine(childPath + ": " + text.text); }
        if (child.GetComponent<Button>() != null) { Console.WriteLine("[" + child.name + "]"); }
        Print(child, childPath + "/");
    }
}

// The first active component of that type on an object of that name, in hierarchy order.
static T Find<T>(Transform canvas, string name) where T : Component
{
    return Search<T>(canvas, name) ?? throw new InvalidOperationException("nothing active is named " + name);
}

static T Search<T>(Transform node, string name) where T : Component
{
    foreach (Transform child in node)
    {
        if (!child.gameObject.activeSelf) { continue; }
        T found = child.name == name ? child.GetComponent<T>() : null;
        found ??= Search<T>(child, name);
        if (found != null) { return found; }
    }
    return null;
}
