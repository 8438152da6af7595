/*
 * Holds a list of text prompts, each paired with a callback. A caller draws one at random, keeps
 * the returned index, and later passes it back to run that prompt's action for a player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class RandomPrompts : MonoBehaviour
{
    public List<RandomPrompt> Prompts;

    public (RandomPrompt, int) GetRandomPrompt()
    {
        if (Prompts is null)
        {
            Debug.Log("Cannot get RandomPrompt as Prompts list has not been defined!");
            return (null, -1);
        }

        // The int overload excludes the max, so number falls in the range 0 to Count-1.
        var number = Random.Range(0, Prompts.Count);
        return (Prompts[number], number);
    }

    public void InvokeRandomPromptAction(int number, Player2 player)
    {
        if (Prompts[number].promptAction is null)
        {
            Debug.Log("Could not invoke prompt action! Got null for action.");
            return;
        }

        Prompts[number].promptAction.Invoke(Prompts[number], player);
    }

    public class RandomPrompt
    {
        public string promptString;
        public Action<RandomPrompt, Player2> promptAction;
        public bool implemented = true;
    }
}
