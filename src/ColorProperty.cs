/*
 * Reads a colour property's group name and index from its GameObject name on Awake, and keeps a
 * networked house count in step with the house models on the board. AddHouseServer and
 * RemoveHouseServer run on the server, keep the SyncVar within 0 to 5, then both send the new
 * count to observers and apply it locally. Each path ends in AddPhysicalHouse or
 * RemovePhysicalHouse, which toggle children of the "Houses" child. A count of 5 is a hotel, shown
 * by child 4 in place of the four house models.
 */
using System.Collections.Generic;
using System.Linq;
using FishNet.Managing;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using static UnityEngine.GraphicsBuffer;

// Extension from Property.cs that is unique to owning a color set and building houses:

public class ColorProperty : Property
{
    [HideInInspector] // Used for matching to correctly do logic based on its color/number property
    public string PropertyColor = "Brown";
    [HideInInspector]
    public int PropertyNumber;

    [HideInInspector]
    public Transform housesTransform;

    public readonly SyncVar<int> houses = new SyncVar<int>(0);

    public int basePrice;
    public int housePrice;
    public int playerLandedPrice;
    public int playerLandedPriceSet;
    public List<int> playerLandedPricePerHouse;

    public override void Awake()
    {
        base.Awake();
        GetPropertyMetadata();
    }

    void GetPropertyMetadata()
    {
        var transformName = transform.name;
        // For a name such as "Brown1" this gives colour "Brown" and number 1; only the last
        // character is parsed, so a name not ending in one digit makes int.Parse throw.
        PropertyColor = transformName.Substring(0, transformName.Length - 1);
        PropertyNumber = int.Parse(transformName[^1].ToString());

        // Stays null if there is no child named "Houses", and the house methods would then throw.
        housesTransform = transform.Find("Houses");
    }

    #region Houses

    /// <summary>
    /// Children 0 to 3 are single houses and child 4 is the hotel; a count from 1 to 4 shows child
    /// count-1, e.g. 3 shows child 2.
    /// </summary>
    void AddPhysicalHouse(int newHousesAmount)
    {
        if (newHousesAmount == 5) // Add Hotel
        {
            housesTransform.GetChild(0).gameObject.SetActive(false);
            housesTransform.GetChild(1).gameObject.SetActive(false);
            housesTransform.GetChild(2).gameObject.SetActive(false);
            housesTransform.GetChild(3).gameObject.SetActive(false);

            housesTransform.GetChild(4).gameObject.SetActive(true);
        }
        else // Add normal house
        {
            housesTransform.GetChild(newHousesAmount- 1).gameObject.SetActive(true);
        }
    }

    [ServerRpc(RequireOwnership = false)]
    public void AddHouseServer()
    {
        if (houses.Value >= 5) // Already has a hotel
            return;

        houses.Value += 1;
        // Observers get the new count as an argument, so they do not depend on reading the SyncVar
        // value.
        AddHouseObservers(houses.Value);
        AddPhysicalHouse(houses.Value);
    }

    [ObserversRpc]
    private void AddHouseObservers(int newHousesAmount)
    {
        AddPhysicalHouse(newHousesAmount);
    }

    void RemovePhysicalHouse(int oldHousesAmount, int newHousesAmount)
    {
        if (oldHousesAmount == 5) // Remove Hotel
        {
            housesTransform.GetChild(0).gameObject.SetActive(true);
            housesTransform.GetChild(1).gameObject.SetActive(true);
            housesTransform.GetChild(2).gameObject.SetActive(true);
            housesTransform.GetChild(3).gameObject.SetActive(true);

            housesTransform.GetChild(4).gameObject.SetActive(false);
        }
        else // Remove normal house
        {
            // Hides the house shown when the count last rose, e.g. going from 3 to 2 hides child
            // 2.
            housesTransform.GetChild(newHousesAmount).gameObject.SetActive(false);
        }
    }
    [ServerRpc(RequireOwnership = false)]
    public void RemoveHouseServer()
    {
        if (houses.Value <= 0) // No houses to remove
            return;

        // The old count is kept because a drop from 5 to 4 must restore the four house models
        // instead of hiding a single child.
        var oldHousesAmount = houses.Value;
        houses.Value -= 1;
        RemoveHouseObservers(oldHousesAmount, houses.Value);
        RemovePhysicalHouse(oldHousesAmount, houses.Value);
    }

    [ObserversRpc]
    private void RemoveHouseObservers(int oldHousesAmount, int newHousesAmount)
    {
        RemovePhysicalHouse(oldHousesAmount, newHousesAmount);
    }
    #endregion
}
