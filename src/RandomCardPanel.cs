/*
 * Plays the draw animation for a chance or chest card and then applies the card. DoRandom takes a
 * prompt and its index from the RandomPrompts on the same object. It then starts a coroutine that
 * shows the card face, fades it out while fading in the prompt, sends a popup to all players, runs
 * the card's action for the player and tells that player's client to move on to waiting for end
 * turn. isChance decides which image child Awake looks up and whether the chest overlay text is
 * faded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Pixelplacement;
using UnityEngine.UI;

public class RandomCardPanel : MonoBehaviour
{
    RandomPrompts randomPrompts;

    private TMP_Text promptText;
    private Image promptImage;

    public bool isChance;

    private void Awake()
    {
        randomPrompts = GetComponent<RandomPrompts>();

        promptText = transform.Find("PromptText").gameObject.GetComponent<TMP_Text>();
        // isChance must be set before Awake runs, because it decides which child is looked up.
        if (isChance)
        {
            promptImage = transform.Find("ChanceImage").gameObject.GetComponent<Image>();
        }
        else
        {
            promptImage = transform.Find("ChestImage").gameObject.GetComponent<Image>(); 
        }
        
    }

    public void DoRandom(Player2 player)
    {
        var (prompt, index) = randomPrompts.GetRandomPrompt();
        StartCoroutine(DoRandomEnumerator(prompt, index, player));
    }

    IEnumerator DoRandomEnumerator(RandomPrompts.RandomPrompt prompt, int index, Player2 player)
    {
        Image image = promptImage;
        TMP_Text txt = promptText;

        // Alpha is forced to 1 or 0 while RGB is kept, so each fade runs fully opaque to invisible
        // whatever the current alpha.
        Color opaqueImageColor = new Color(image.color.r, image.color.g, image.color.b, 1);
        Color transparentImageColor = new Color(image.color.r, image.color.g, image.color.b, 0);

        Color opaqueTextColor = new Color(txt.color.r, txt.color.g, txt.color.b, 1);
        Color transparentTextColor = new Color(txt.color.r, txt.color.g, txt.color.b, 0);

        image.color = opaqueImageColor;
        txt.color = transparentTextColor;
        txt.text = prompt.promptString;

        yield return new WaitForSeconds(1);

        Debug.Log("Starting tweens!");
        // Only the chest card fades the first TMP_Text under its image.
        if (!isChance)
        {
            TMP_Text chestCardGetOut = image.GetComponentInChildren<TMP_Text>();
            Color opaqueChestCardGetOutColor = new Color(chestCardGetOut.color.r, chestCardGetOut.color.g, chestCardGetOut.color.b, 1);
            Color transparentChestCardGetOutColor = new Color(chestCardGetOut.color.r, chestCardGetOut.color.g, chestCardGetOut.color.b, 0);

            chestCardGetOut.color = opaqueChestCardGetOutColor;
            Tween.Color(chestCardGetOut, transparentChestCardGetOutColor, 1.0f, 0);
        }

        Tween.Value(opaqueImageColor,
                    transparentImageColor,
                    (Color newColor) => { image.color = newColor; },
                    1.0f);

        Tween.Value(transparentTextColor, 
                    opaqueTextColor,
                    (Color newColor) => { txt.color = newColor; },
                    1.0f);

        yield return new WaitForSeconds(1.5f);

        string txtBottom = prompt.promptString;
        // An unimplemented prompt still goes on to its action; only its popup text gets a suffix.
        if (!prompt.implemented)
        {
            txtBottom += " ... TO BE IMPLEMENTED!";
        }

        // The popup lasts 2.0 s but the next wait is 1.5 s, so the action runs while the popup is
        // still shown.
        NetworkedLocalUIEvents.InvokeSpawnPopupEventAllPlayers(txtBottom, 2.0f);

        yield return new WaitForSeconds(1.5f);

        // The index comes from the same GetRandomPrompt call, so the action matches the prompt
        // shown.
        randomPrompts.InvokeRandomPromptAction(index, player);

        yield return new WaitForSeconds(0.5f);

        // This fires about 4.5 s after DoRandom: 1 + 1.5 + 1.5 + 0.5.
        NetworkedLocalUIEvents.ReadyForWaitEndTurnEventClient(player.Owner);
    }
}
