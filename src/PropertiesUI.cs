/*
 * Drives the local player's turn controls: the charged roll, the property-management card toggle
 * and end turn. Awake subscribes EnableRoll, EnableWaitForEndTurn and
 * EnablePropertyCardFromTransform to NetworkedLocalUIEvents, and OnDestroy removes them. While
 * rolling, Update grows a bar as the roll button is held and sends the charge on release.
 * OnEndTurnClicked closes the card panels through the CardPanelManager on the same object, hides
 * the controls and raises the end-turn event. The public panel prefab fields are read by
 * CardPanelManager when it builds its panels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PropertiesUI : MonoBehaviour
{
    [SerializeField] private Button toggleEnabledButton;

    public GameObject mainUiObject;

    public GameObject rollUiObject; 
    public GameObject endTurnButtonObject;
    public GameObject tradeButtonObject;

    public GameObject defaultCardPanel;
    public GameObject colorCardPanel;
    public GameObject chancePanel;
    public GameObject railroadPanel;
    public GameObject utilityPanel;
    public GameObject communityChestPanel;

    private List<GameObject> _cardPanelTemplates;

    private RectTransform rollProgTransform;
    private RectTransform rollProgBackgroundTransform;

    /// <summary>
    /// This is in the bar's width units, so a full charge equals the RollProgress background width.
    /// </summary>
    [SerializeField] private float forcePerSecHeld = 200f;
    /// <summary>
    /// It starts at -1 so the first X press selects index 0.
    /// </summary>
    private int forceRollCounter = -1;
    private int[] forceRollArr = new int[] { 5, 35 };

    private float _rollButtonHeldForce;
    private bool _rollButtonHeld;
    private bool _isRolling;
    private bool _isTurn = false;

    private CardPanelManager cardPanelManager;

    private static PropertiesUI instance;

    private void Awake()
    {
        instance = this;
        NetworkedLocalUIEvents.EnableWaitForEndTurnEvent += EnableWaitForEndTurn;
        NetworkedLocalUIEvents.EnableRollEvent += EnableRoll;
        NetworkedLocalUIEvents.EnablePropertyCardFromTransformEvent += EnablePropertyCardFromTransform;

        // The child named RollProgress is the bar background, and its first child is the fill,
        // whose width shows the charge.
        rollProgBackgroundTransform = rollUiObject.transform.Find("RollProgress").gameObject.GetComponent<RectTransform>();
        rollProgTransform = rollProgBackgroundTransform.transform.GetChild(0).gameObject.GetComponent<RectTransform>();

        _cardPanelTemplates = new List<GameObject>() { colorCardPanel, chancePanel, railroadPanel, utilityPanel, communityChestPanel };
        cardPanelManager = GetComponent<CardPanelManager>();
    }

    private void OnDestroy()
    {
        NetworkedLocalUIEvents.EnableWaitForEndTurnEvent -= EnableWaitForEndTurn;
        NetworkedLocalUIEvents.EnableRollEvent -= EnableRoll;
        NetworkedLocalUIEvents.EnablePropertyCardFromTransformEvent -= EnablePropertyCardFromTransform;
    }

    public void EnableRoll()
    {
        _isRolling = true;
        _isTurn = true;

        rollUiObject.SetActive(true);
        // Each roll starts with an empty fill bar.
        rollProgTransform.sizeDelta = new Vector2(0.0f, rollProgTransform.sizeDelta.y);
    }

    private void UpdateRollButton()
    {
        if (!_isRolling) { return; }

        if (_rollButtonHeld)
        {
            // Example: at 200 per second, a 0.5 s hold adds 100, but the total is capped at the
            // background width, for instance 150.
            _rollButtonHeldForce = Mathf.Min(rollProgBackgroundTransform.sizeDelta.x, _rollButtonHeldForce + forcePerSecHeld * Time.deltaTime);
            rollProgTransform.sizeDelta = new Vector2(_rollButtonHeldForce, rollProgTransform.sizeDelta.y);
        }
        else if (_rollButtonHeldForce > 0.0f) 
        {
            _rollButtonHeld = false;
            // Clearing _isRolling makes later Updates return early until EnableRoll runs again.
            _isRolling = false;

            NetworkedLocalUIEvents.InvokeHandleRollEvent(_rollButtonHeldForce);
            _rollButtonHeldForce = 0.0f;
            rollUiObject.SetActive(false);
        }
        else if (Input.GetKeyDown(KeyCode.X)) 
        {
            forceRollCounter++;
            // Example: presses send 5, then 35, then 5 again as the counter wraps from 2 to 0.
            if (forceRollCounter >= forceRollArr.Length)
            {
                forceRollCounter = 0;
            }

            _rollButtonHeld = false;
            _isRolling = false;

            NetworkedLocalUIEvents.InvokeHandleForceRollEvent(forceRollArr[forceRollCounter]);
            _rollButtonHeldForce = 0.0f;
            rollUiObject.SetActive(false);
        }
    }

    public void SetRollMouseDown(bool toggle)
    {
        _rollButtonHeld = toggle;
    }

    private void EnableWaitForEndTurn()
    {
        endTurnButtonObject.SetActive(true);
        tradeButtonObject.SetActive(true);
    }

    /// <summary>
    /// It is static and only read in this class; while it is true, OnEndTurnClicked does nothing.
    /// </summary>
    public static bool _isTrading = false;
    private bool _toggled = false;

    private void TogglePropertyManagementUICard(bool toggle)
    {
        _toggled = toggle;
        mainUiObject.SetActive(_toggled);
        string toggleStr = "Enable Property Management UI";
        // The label shows the action the next click will take.
        if (_toggled) { toggleStr = "Disable Property Management UI"; }
        toggleEnabledButton.GetComponentInChildren<TMP_Text>().text = toggleStr;
    }

    public void OnToggleButtonClicked()
    {
        TogglePropertyManagementUICard(!_toggled);
    }

    public static void EnablePropertyManagementUICardStatic()
    {
        instance.TogglePropertyManagementUICard(true);
    }

    public static void DisablePropertyManagementUICardStatic()
    {
        instance.TogglePropertyManagementUICard(false);
    }

    public void EnablePropertyCardFromTransform(int spot)
    {
        // Shown before StartTurn, so the landed panel is awake when it charges rent or draws a card.
        TogglePropertyManagementUICard(true);

        cardPanelManager.StartTurn(spot);

        // Only this method guards against a missing button; OnEndTurnClicked uses it without a
        // check.
        if (toggleEnabledButton != null)
        {
            toggleEnabledButton.gameObject.SetActive(true);
        }
    }

    public void OnEndTurnClicked()
    {
        // This ignores clicks outside a turn started by EnableRoll, or while a trade is open.
        if (!_isTurn) { return; }

        if (_isTrading) { return; }

        _isTurn = false;

        cardPanelManager.EndTurn();

        endTurnButtonObject.SetActive(false);
        toggleEnabledButton.gameObject.SetActive(false);
        mainUiObject.SetActive(false);
        rollUiObject.SetActive(false);
        tradeButtonObject.SetActive(false);

        // The event is raised only after all local turn UI is hidden.
        NetworkedLocalUIEvents.InvokeHandleEndTurnEvent();
    }

    public static void DisableForAuction()
    {
        // Only the main object is hidden; _toggled and the button label stay as they were.
        instance.mainUiObject.SetActive(false);
    }

    private void Update()
    {
        UpdateRollButton();
    }
}
