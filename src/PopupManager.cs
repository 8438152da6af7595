/*
 * Shows timed text popups by cloning a hidden template, fading it in, waiting, then fading it out
 * and destroying it. Popup is static and is also subscribed to SpawnPopupEvent, so direct calls
 * and event-raised popups share the single instance set in Awake. Colours read once from the
 * template give the visible and zero-alpha endpoints of each fade. Every call runs its own
 * coroutine on its own clone, so popups can overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using Pixelplacement;

public class PopupManager : MonoBehaviour
{
    private static PopupManager instance;

    [SerializeField] private GameObject defaultPopup;
    private Color defaultPopupDefaultColor;
    private Color defaultPopupInvisibleColor;
    private Color defaultPopupTextDefaultColor;
    private Color defaultPopupTextInvisibleColor;

    private void Awake()
    {
        instance = this;
        NetworkedLocalUIEvents.SpawnPopupEvent += Popup;
        InitDefaultVars();
    }

    private void InitDefaultVars()
    {
        defaultPopupDefaultColor = defaultPopup.GetComponent<Image>().color;
        defaultPopupTextDefaultColor = defaultPopup.GetComponentInChildren<TMP_Text>().color;

        Color dc = defaultPopupDefaultColor;
        // The colour keeps its RGB and gets zero alpha, so the fades change only transparency.
        defaultPopupInvisibleColor = new Color(dc.r, dc.g, dc.b, 0.0f);
        Color tc = defaultPopupTextDefaultColor;
        defaultPopupTextInvisibleColor = new Color(tc.r, tc.g, tc.b, 0.0f);
    }

    public static void Popup(string txt, float length)
    {
        instance.StartCoroutine(instance.WaitForPopupEndEnumerator(txt, length));
    }

    IEnumerator WaitForPopupEndEnumerator(string txt, float totalLength)
    {
        float fadeinTime = 0.6f;
        float fadeoutTime = 0.6f;
        // Example: a totalLength of 2.0 waits 1.4 s, with the 0.6 s fade-in running during that
        // wait, then fades out for 0.6 s, for 2.0 s on screen.
        float normalTime = totalLength - fadeinTime;

        // The clone goes under the template's parent so it shares its layout, and the template
        // itself is never changed.
        GameObject newGo = Instantiate(instance.defaultPopup, instance.defaultPopup.transform.parent);
        // Both colours are set invisible before SetActive, so the popup never flashes at full
        // colour.
        newGo.GetComponent<Image>().color = instance.defaultPopupInvisibleColor;
        newGo.GetComponentInChildren<TMP_Text>().color = instance.defaultPopupTextInvisibleColor;
        newGo.SetActive(true);
        newGo.GetComponentInChildren<TMP_Text>().text = txt;

        Tween.Value(instance.defaultPopupInvisibleColor,
                        instance.defaultPopupDefaultColor,
                        (Color newColor) => { newGo.GetComponent<Image>().color = newColor; },
                        fadeinTime);

        Tween.Value(instance.defaultPopupTextInvisibleColor,
                        instance.defaultPopupTextDefaultColor,
                        (Color newColor) => { newGo.GetComponentInChildren<TMP_Text>().color = newColor; },
                        fadeinTime);


        yield return new WaitForSeconds(normalTime);


        Tween.Value(instance.defaultPopupDefaultColor,
                        instance.defaultPopupInvisibleColor,
                        (Color newColor) => { newGo.GetComponent<Image>().color = newColor; },
                        fadeoutTime);

        Tween.Value(instance.defaultPopupTextDefaultColor,
                        instance.defaultPopupTextInvisibleColor,
                        (Color newColor) => { newGo.GetComponentInChildren<TMP_Text>().color = newColor; },
                        fadeoutTime);

        // The extra 0.02 s lets the last fade-out frame apply before the clone is destroyed.
        Destroy(newGo, fadeoutTime + 0.02f);
    }
}
