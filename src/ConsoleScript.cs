/*
 * Runs a toggleable in-game console. The backquote key shows or hides the first child panel. When
 * input ends, the typed text becomes a word list through StringToWords, and the first word picks a
 * command from commandsDictionary, which receives the whole list. The only entry, "forceRoll",
 * leads to OnRollCmd, which parses a space count and raises the networked force-roll event.
 */
using System.Collections.Generic;
using FishNet.Object;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using System;

public partial class ConsoleScript : MonoBehaviour
{
    private static ConsoleScript instance;

    private bool isOpened = false;
    private bool _canUseConsoleScript = true;

    [SerializeField] private TMP_InputField inputField;
    public Action<List<string>> RollCmd;
    private Dictionary<string, Action<List<string>>> commandsDictionary;

    void Awake()
    {
        instance = this;
        // OnRollCmd has to be added before the dictionary is built. Delegates are immutable, so
        // the dictionary stores the value RollCmd has at this moment, and handlers added to
        // RollCmd later are not reached through "forceRoll".
        RollCmd += OnRollCmd;

        commandsDictionary = new Dictionary<string, Action<List<string>>>
        {
            { "forceRoll", instance.RollCmd }
        };
    }


    void Update()
    {
        if (!_canUseConsoleScript) return;
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            ToggleConsole(!isOpened);
        }
    }

    public void ToggleConsole(bool toggle)
    {
        if (toggle) Open();
        else Close();
    }

    public void Open()
    {
        isOpened = true;
        // Only child 0 is switched on or off, so this object stays active and Update keeps polling
        // the key while the console is hidden.
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void Close()
    {
        isOpened = false;
        transform.GetChild(0).gameObject.SetActive(false);
    }

    private void Print(string msg)
    {
        
    }
    private void Warn(string msg)
    {
        
    }
    private void Error(string msg)
    {
        Debug.LogError(msg);
    }

    // Action Implementations

    private void OnRollCmd(List<string> wordsList)
    {
        // Example: "forceRoll 7" gives spaces = 7. A bare "forceRoll" or "forceRoll x" prints the
        // usage error instead.
        if (wordsList.Count < 2 || !int.TryParse(wordsList[1], out int spaces))
        {
            Error("Usage: forceRoll <spaces>");
            return;
        }
        NetworkedLocalUIEvents.InvokeHandleForceRollEvent(spaces);
    }

    // Bootstrap

    public void OnInputEnd()
    {
        var text = inputField.text;

        var wordsList = StringToWords(text);

        // Lookup uses the default case-sensitive string comparer, so "forceroll" is reported as an
        // unknown command.
        if (!commandsDictionary.ContainsKey(wordsList[0]))
        {
            Error("Command " + wordsList[0] + " does not exist.");
            return;
        }

        // The null-conditional call skips an entry whose stored delegate is null.
        commandsDictionary[wordsList[0]]?.Invoke(wordsList);
    }
}
