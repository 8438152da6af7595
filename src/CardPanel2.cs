/*
 * Base panel for a board spot's card. Setup stores the property and shows its display name, and
 * Enable/Disable toggle the GameObject; subclasses override these.
 */
using TMPro;
using UnityEngine;

public class CardPanel2 : MonoBehaviour
{
    public TMP_Text displayNameText;
    
    public bool isChance = false;
    public bool isCommunityChest = false;

    [HideInInspector]
    public Property property;
    [HideInInspector]
    public Transform propertiesContainerTransform;

    public virtual void Setup(Property _property)
    {
        property = _property;
        displayNameText.text = property.displayName;
    }

    /// <summary>
    /// The base version only activates the panel and does not use the ownership arguments.
    /// </summary>
    public virtual void Enable(bool isOwned, bool isOwner, bool playerLanded = false)
    {
        gameObject.SetActive(true);
    }
    
    public virtual void Disable()
    {
        gameObject.SetActive(false);
    }

    public virtual bool IsEnabled()
    {
        return gameObject.activeSelf;
    }
}
