/*
 * Builds one card panel per board spot at startup and shows one panel at a time, for the spot the
 * player landed on or has browsed to. Awake maps each property type string to a prefab from the
 * PropertiesUI on the same object. It then clones a panel for each child of
 * propertiesContainerTransform in child order, so a panel's list index is its spot number.
 * StartTurn opens the landed spot and lets Update handle arrow-key browsing; EndTurn hides
 * everything. currentSpotPanel and the cached ownership flags let static callers hide the current
 * panel and show it again in the same state.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardPanelManager : MonoBehaviour
{
    [SerializeField] private Transform panelsContainerTransform;

    [SerializeField] private GameObject CardsGameObject;
    [SerializeField] private GameObject CardPanelsGameObject;
    [SerializeField] private GameObject ChangePropertyButtons;

    private PropertiesUI propertiesUi;
    /// <summary>
    /// Keys are Property.propertyType values. A type missing here makes InitializeCardPanels throw
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string, GameObject> cardPanelTemplatesDictionary;

    [SerializeField] private Transform propertiesContainerTransform;

    private List<CardPanel2> cardPanels = new List<CardPanel2>();
    /// <summary>
    /// -1 means no panel has been shown yet, so DisableLastCardUI and EnableLastCardUI do nothing.
    /// </summary>
    private int currentSpotPanel = -1;

    private bool _isTurn = false;
    /// <summary>
    /// These are cached by the last EnableCardUIFromSpot so EnableLastCardUI can show the panel
    /// again with the same owner and landing state.
    /// </summary>
    private bool _currIsOwned = false;
    private bool _currIsOwner = false;
    private bool _currPlayerLanded = false;

    private static CardPanelManager instance;

    private void Awake()
    {
        propertiesUi = GetComponent<PropertiesUI>();

        cardPanelTemplatesDictionary = new Dictionary<string, GameObject>
        {
            { "GoToJail", propertiesUi.defaultCardPanel },
            { "Jail", propertiesUi.defaultCardPanel },
            { "Go", propertiesUi.defaultCardPanel },
            { "FreeParking", propertiesUi.defaultCardPanel },

            { "Chance", propertiesUi.chancePanel },
            { "CommunityChest", propertiesUi.communityChestPanel },
            { "Color", propertiesUi.colorCardPanel },
            { "Railroad", propertiesUi.railroadPanel },
            { "Utility", propertiesUi.utilityPanel},
            { "Tax", propertiesUi.defaultCardPanel },
        };

        // Must run after the dictionary is filled, because it looks up every spot's template
        // there.
        InitializeCardPanels();

        // Static accessors dereference this, so calling them before Awake throws
        // NullReferenceException.
        instance = this;
    }

    private void InitializeCardPanels()
    {
        for (int i = 0; i < propertiesContainerTransform.childCount; i++)
        {
            Transform child = propertiesContainerTransform.GetChild(i);

            Property prop = child.GetComponent<Property>();

            // Every child needs a Property component; without one, prop is null and reading
            // propertyType throws.
            CardPanel2 newCardPanel = Instantiate(cardPanelTemplatesDictionary[prop.propertyType], panelsContainerTransform).GetComponent<CardPanel2>();

            newCardPanel.propertiesContainerTransform = child;

            newCardPanel.Setup(prop);
            newCardPanel.Disable();
            
            // The list grows by one on each pass, so Insert at i appends, and panel i stays
            // matched to child i.
            cardPanels.Insert(i, newCardPanel);
        }
    }

    public void StartTurn(int spot)
    {
        _isTurn = true;

        EnableCardUIFromSpot(spot, true);
    }

    public static CardPanel2 GetCardPanelFromSpot(int spot)
    {
        // There is no range check; spot must lie within the number of board children.
        return instance.cardPanels[spot];
    }

    public void EnableCardUIFromSpot(int spot, bool playerLanded = false)
    {
        CardsGameObject.SetActive(true);
        CardPanelsGameObject.SetActive(true);
        panelsContainerTransform.gameObject.SetActive(true);

        // spot indexes both this container and cardPanels, so the two containers must list spots
        // in the same order.
        Transform spotTransform = GameManager2.PropertiesGameObjectsContainer.transform.GetChild(spot);
        Property prop;
        if (!spotTransform.TryGetComponent(out prop))
        {
            Debug.Log($"couldnt find property {spotTransform}");
            // Returning here leaves the card containers active and the previously shown panel
            // still visible.
            return;
        }

        // Runs before currentSpotPanel is overwritten; in the other order the old panel would
        // never be hidden.
        DisableLastCardUI();
        currentSpotPanel = spot;

        int propOwnerServerId = prop.ownerServerId.Value;

        // An ownerServerId of -1 marks an unowned property.
        bool isOwned = propOwnerServerId != -1;

        // Example: owner 3 with current player 3 gives owned and owner; owner 5 gives owned only;
        // owner -1 gives neither.
        bool isOwner = isOwned && (propOwnerServerId == GameManager2.GetCurrentPlayer().serverId.Value);

        _currIsOwned = isOwned;
        _currIsOwner = isOwner;
        _currPlayerLanded = playerLanded;

        cardPanels[spot].Enable(isOwned, isOwner, playerLanded);

        // Only landing on a chance or chest spot draws a card; browsing onto it does not.
        if (playerLanded && cardPanels[spot].isChance)
        {
            (cardPanels[spot] as ChancePanel2).DoRandom(GameManager2.GetCurrentPlayer());
        }
        else if (playerLanded && cardPanels[spot].isCommunityChest)
        {
            (cardPanels[spot] as CommunityChestPanel2).DoRandom(GameManager2.GetCurrentPlayer());
        }
    }

    public void DisableLastCardUI()
    {
        if (currentSpotPanel != -1)
        {
            cardPanels[currentSpotPanel].Disable();
        }
    }

    private void EnableLastCardUI()
    {
        if (currentSpotPanel != -1)
        {
            cardPanels[currentSpotPanel].Enable(_currIsOwned,
                                                _currIsOwner,
                                                _currPlayerLanded);
        }
    }

    public static void DisableLastCardUIStatic()
    {
        instance.DisableLastCardUI();
    }

    public static void EnableLastCardUIStatic()
    {
        instance.EnableLastCardUI();
    }

    public void IncrementCardSpot()
    {
        int nextSpot = currentSpotPanel + 1;
        // The board size of 40 is fixed here, so spot 39 wraps to 0.
        if (nextSpot == 40) { nextSpot = 0; }

        EnableCardUIFromSpot(nextSpot, false);
    }

    public void DecrementCardSpot()
    {
        int nextSpot = currentSpotPanel - 1;
        // From spot 0, or before any card is shown, wraps to the last of 40 spots.
        if (nextSpot < 0) { nextSpot = 39; }

        EnableCardUIFromSpot(nextSpot, false);
    }

    private void UpdateIncrementDecrementInputs()
    {
        // Arrow browsing works only between StartTurn and EndTurn.
        if (!_isTurn) { return; }

        // Because this is else-if, the right arrow wins when both keys go down in the same frame.
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            IncrementCardSpot();
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            DecrementCardSpot();
        }
    }

    public void EndTurn()
    {
        _isTurn = false;

        // The current panel is hidden first, then the containers are deactivated in the reverse
        // order of EnableCardUIFromSpot.
        DisableLastCardUI();

        panelsContainerTransform.gameObject.SetActive(false);
        CardPanelsGameObject.SetActive(false);
        CardsGameObject.SetActive(false);
    }

    private void Update()
    {
        UpdateIncrementDecrementInputs();
    }
}
