/*
 * Card panel for color-group properties, built on MarketCardPanel2. Setup runs the base setup,
 * then Populate fills the color, labels, button prices and rent table from the ColorProperty. It
 * also subscribes to house count changes to keep the houses label current. SetOwned switches
 * between the HasSet and NoSet parts under ownedObject and shows the mortgaged or unmortgaged
 * variant. OnSellHouseClicked sells a house only if no group property it looks up has more houses,
 * refunding half the house price; with no houses it mortgages instead.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;


public class ColorCardPanel2 : MarketCardPanel2 
{
    [SerializeField] private GameObject pricesContainer;
    [SerializeField] private GameObject colorPanel;
    
    public override void Setup(Property _property)
    {
        base.Setup(_property);
        SetupColor();
    }

    /// <summary>
    /// The base always receives -1. isMortgaged is then applied here: -1 uses the synced mortgaged
    /// value, 0 means not mortgaged, and any other value means mortgaged.
    /// </summary>
    public override void SetOwned(bool hasSet, int isMortgaged = -1)
    {
        base.SetOwned(hasSet, -1);
        if (hasSet)
        {
            SetOwnedHasSet(isMortgaged);
        }
        else
        {
            SetOwnedNoSet(isMortgaged);
        }

        // The houses label is refreshed only for "Color" types that hold the full set.
        if (property.propertyType == "Color" && hasSet)
        {
            UpdateHousesText();
        }
    }

    private void SetOwnedHasSet(int isMortgaged = -1)
    {
        bool mortgaged = property.mortgaged.Value;
            
        // An explicit flag overrides the synced value; for example, 1 shows the mortgaged variant
        // even while the synced value is still false.
        if (isMortgaged != -1)
        {
            mortgaged = isMortgaged != 0;
        }
        
        GameObject hasSetObj = ownedObject.transform.Find("HasSet").gameObject;
        GameObject mortgageObj = hasSetObj.transform.Find("NotMortgaged").gameObject;
        
        hasSetObj.SetActive(true);
        ownedObject.transform.Find("NoSet").gameObject.SetActive(false);
        hasSetObj.transform.Find("Mortgaged").gameObject.SetActive(mortgaged);
        mortgageObj.SetActive(!mortgaged);
        // With houses built, the sell button replaces the mortgage button. For example, 2 houses
        // shows Sell and hides Mortgage, and 0 shows Mortgage.
        mortgageObj.transform.Find("SellHouseButton").gameObject.SetActive(((ColorProperty)property).houses.Value != 0);
        mortgageObj.transform.Find("MortgageButton").gameObject.SetActive(((ColorProperty)property).houses.Value == 0);
    }
    
    private void SetOwnedNoSet(int isMortgaged = -1)
    {
        bool mortgaged = property.mortgaged.Value;
        if (isMortgaged != -1)
        {
            mortgaged = isMortgaged != 0;
        }
        
        ownedObject.transform.Find("HasSet").gameObject.SetActive(false);
        ownedObject.transform.Find("NoSet").gameObject.SetActive(true);
        ownedObject.transform.Find("NoSet").transform.Find("Mortgaged").gameObject.SetActive(mortgaged);
        ownedObject.transform.Find("NoSet").transform.Find("NotMortgaged").gameObject.SetActive(!mortgaged);
    }

    private void SetupColor()
    {
        Populate(property);
        ((ColorProperty)property).houses.OnChange += OnHousesValueChanged;
    }

    /// <summary>
    /// Finds the named row, then its "Price" child; for example, ("House_Price", 50, " each")
    /// writes "$50 each".
    /// </summary>
    private void SetPriceText(string objectName, int price, string suffix = "")
    {
        pricesContainer.transform.Find(objectName).Find("Price").GetComponent<TMP_Text>().text = "$" + price + suffix;
    }

    private void UpdateHousesText()
    {
        GameObject hasSetObj = ownedObject.transform.Find("HasSet").gameObject;
        
        hasSetObj.transform.Find("Houses").gameObject.GetComponent<TMP_Text>().text = "Houses: " + ((ColorProperty)property).houses.Value;
    }

    private void OnHousesValueChanged(int prev, int next, bool fromServer)
    {
        UpdateHousesText();
    }

    //Populate at begining and call function to update variables such as house price or player buy value
    public void Populate(Property _property)
    {
        ColorProperty cardProperty = (ColorProperty)_property;
        
        List<int> playerLandedPricePerHouses = cardProperty.playerLandedPricePerHouse;
        
        string transformName = cardProperty.transform.name;
        // The transform name is the color followed by one digit: "Orange2" gives color "Orange"
        // and number 2.
        string colorString = transformName.Substring(0, transformName.Length - 1);
        int propertyNumber = int.Parse(transformName[^1].ToString());
                  
        GameObject unownedObj = unownedObject.transform.Find("BuyPropertyButton").gameObject;
        
        cardProperty.PropertyColor = colorString;

        cardProperty.PropertyNumber = propertyNumber;

        GameObject hasSetObj = ownedObject.transform.Find("HasSet").gameObject;
        
        Transform mortgagedObj = hasSetObj.transform.Find("Mortgaged");
        Transform notMortgagedObj = hasSetObj.transform.Find("NotMortgaged");
        
        GameObject noSetObj = ownedObject.transform.Find("NoSet").gameObject;

        // The derived color string must match a ColorDict key, or the lookup throws.
        colorPanel.GetComponent<Image>().color = ColorDict[cardProperty.PropertyColor];
        colorPanel.GetComponentInChildren<TMP_Text>().text = cardProperty.displayName;
        
        unownedObj.GetComponentInChildren<TMP_Text>().text = "Buy ($" + cardProperty.basePrice + ")";

        notMortgagedObj.Find("BuyHouseButton").GetComponentInChildren<TMP_Text>().text = "-$" + cardProperty.housePrice;
        notMortgagedObj.Find("SellHouseButton").GetComponentInChildren<TMP_Text>().text = "+$" + cardProperty.housePrice;
        // The mortgage button shows half the base price and unmortgage shows 60%; a base price of
        // 200 gives 100 and 120.
        notMortgagedObj.Find("MortgageButton").GetComponentInChildren<TMP_Text>().text = "Mortgage (+$" + cardProperty.basePrice * 0.5 + ")";

        mortgagedObj.GetChild(0).GetComponentInChildren<TMP_Text>().text = "Unmortgage (-$" + cardProperty.basePrice * 0.6 +")";

        noSetObj.transform.Find("Mortgaged").GetChild(0).GetComponentInChildren<TMP_Text>().text = "Unmortgage (-$" + cardProperty.basePrice * 0.6 +")";
        noSetObj.transform.Find("NotMortgaged").GetChild(0).GetComponentInChildren<TMP_Text>().text = "Mortgage (+$" + cardProperty.basePrice * 0.5 + ")";

        noSetObj.transform.Find("Label").gameObject.GetComponent<TMP_Text>().text = "owned";
        
        // Needs at least five entries: indices 0 to 3 fill the house rows and index 4 fills the
        // hotel row.
        SetPriceText("House_0", playerLandedPricePerHouses[0]);
        SetPriceText("House_1", playerLandedPricePerHouses[1]);
        SetPriceText("House_2", playerLandedPricePerHouses[2]);
        SetPriceText("House_3", playerLandedPricePerHouses[3]);
        SetPriceText("Hotel_0", playerLandedPricePerHouses[4]);
        SetPriceText("House_Price", cardProperty.housePrice, " each");
        SetPriceText("Hotel_Price", cardProperty.housePrice, " each");
        // Rounded to an int here, while the button labels print the raw product.
        SetPriceText("Mortgage_Price", Mathf.RoundToInt(cardProperty.basePrice * 0.5f));
        
        SetPriceText("Rent", cardProperty.playerLandedPrice);
        SetPriceText("RentWithSet", cardProperty.playerLandedPriceSet);
    }

    public void OnSellHouseClicked()
    {
        ColorProperty cardProperty = (ColorProperty) property;

        // With no houses left to sell, the same button mortgages the property instead.
        if (cardProperty.houses.Value == 0)
        {
            OnMortgagePropertyClicked();
            return;
        }
        currPurchaseType = "House";
        
        Player2 currPlayer = GameManager2.GetCurrentPlayer();
        
        // Brown and DarkBlue groups have two properties, so the loop checks indices 0 and 1; other
        // colors check 0 to 2.
        bool hasTwoPropertiesInSet = cardProperty.PropertyColor == "Brown" || cardProperty.PropertyColor == "DarkBlue";

        for (int i = 0; i < 3; i++)
        {
            if (i == 2 && hasTwoPropertiesInSet)
            {
                break;
            }

            // Houses must be sold evenly. With this property at 2 and a sibling at 3, the sale is
            // refused; at 3 against 2 and 3, it goes ahead.
            if (GameManager2.PropertiesGameObjectsContainer.transform.Find(cardProperty.PropertyColor + i).gameObject.GetComponent<ColorProperty>().houses
                    .Value > cardProperty.houses.Value)
            {
                return;
            }
        }
        
        cardProperty.RemoveHouseServer();
            
        // Integer division rounds the refund down; a house price of 75 returns 37.
        EconomyManager2.AddMoney(currPlayer, (cardProperty.housePrice / 2));
    }

    public override void OnMortgagePropertyClicked()
    {
        base.OnMortgagePropertyClicked();
    }

    public override void HandlePropertyPurchase()
    {
        base.HandlePropertyPurchase();
    }

    /// <summary>
    /// Keys are the color strings that Populate derives from transform names.
    /// </summary>
    public static Dictionary<string, Color> ColorDict = new Dictionary<string, Color>()
    {
        ["Brown"] = new Color(0.89f, 0.73f, 0.56f),
        ["LightBlue"] = new Color(0.78f, 0.79f, 0.88f),
        ["Pink"] = new Color(1f, 0f, 1f),
        ["Orange"] = new Color(1f, 0.63f, 0f),
        ["Red"] = Color.red,
        ["Yellow"] = Color.yellow,
        ["Green"] = Color.green,
        ["DarkBlue"] = Color.blue
    };
}
