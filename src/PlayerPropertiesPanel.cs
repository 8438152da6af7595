/*
 * Each click shows or hides a background panel and tints the button light grey while the panel is
 * shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPropertiesPanel : MonoBehaviour
{
    private Color selectedColor = new Color(0.8f, 0.8f, 0.8f);

    public Button viewAllBoxesButton;
    public GameObject backgroundPanel;

    Color unselectedColor;

    private void Awake()
    {
        // The inspector colour is read before Enable or Disable repaints the button, so it is kept
        // as the unselected tint. Awake then matches the tint to the panel's starting state.
        unselectedColor = viewAllBoxesButton.GetComponent<Image>().color;
        if (backgroundPanel.activeSelf)
        {
            Enable();
        }
        else
        {
            Disable();
        }
    }

    private void Enable()
    {
        viewAllBoxesButton.GetComponent<Image>().color = selectedColor;
        backgroundPanel.SetActive(true);
    }

    private void Disable()
    {
        viewAllBoxesButton.GetComponent<Image>().color = unselectedColor;
        backgroundPanel.SetActive(false);
    }

    public void OnClicked()
    {
        if (backgroundPanel.activeSelf)
        {
            Disable();
        }
        else
        {
            Enable();
        }
    }
}
