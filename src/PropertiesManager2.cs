/*
 * Builds static lookups of the board's Property components, taken from children of
 * PropertiesGameObjectsContainer named by group plus index, such as "Brown0". It then flattens
 * them into PropertiesArray. Ownership checks compare each property's synced ownerServerId with a
 * player's serverId. Rent depends on the group: railroads by how many the owner holds, utilities
 * by the last roll times a multiplier, colour properties by full-set ownership and house count.
 */
using System;
using System.Collections.Generic;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;

public class PropertiesManager2 : FishNet.Object.NetworkBehaviour
{
    private static PropertiesManager2 instance;

    /// <summary>
    /// Static state refilled on each Awake: the dictionary is replaced, while PropertiesArray is
    /// cleared and refilled.
    /// </summary>
    public static Dictionary<string, List<Property>> PropertiesDictionary = new();
    public static List<Property> PropertiesArray = new();

    /// <summary>
    /// Indexed by railroads owned minus one: one railroad gives 25 and four give 200.
    /// </summary>
    public static List<int> RailroadLandedPrices = new() { 25, 50, 100, 200 };
    /// <summary>
    /// Index 0 applies when the owner holds one utility and index 1 when both are held. A roll of 8
    /// therefore gives 32 or 80.
    /// </summary>
    public static List<int> DiceLandedMultipliers = new()
    {
        4,
        10,
    };

    public override void Awake()
    {
        base.Awake();
        instance = this;
        PropertiesDictionary = new Dictionary<string, List<Property>>()
        {
            {"Brown", new List<Property>()},
            {"LightBlue", new List<Property>()},
            {"Pink", new List<Property>()},
            {"Orange", new List<Property>()},
            {"Red", new List<Property>()},
            {"Yellow", new List<Property>()},
            {"Green", new List<Property>()},
            {"DarkBlue", new List<Property>()},
            {"Railroad", new List<Property>()},
            {"Utility", new List<Property>()}
        };

        // Each count is how many objects are looked up, named type0 to type(count-1), for example
        // "Railroad0" to "Railroad3".
        InitPropertySet("Brown", 2);
        InitPropertySet("LightBlue", 3);
        InitPropertySet("Pink", 3);
        InitPropertySet("Orange", 3);
        InitPropertySet("Red", 3);
        InitPropertySet("Yellow", 3);
        InitPropertySet("Green", 3);
        InitPropertySet("DarkBlue", 2);
        InitPropertySet("Railroad", 4);
        InitPropertySet("Utility", 2);

        PropertiesArray.Clear();
        foreach (var element in PropertiesDictionary)
        {
            foreach (var property in element.Value)
            {
                PropertiesArray.Add(property);
            }
        }
    }

    public static (string, int) GetPropertyNameAndNumber(string transformName)
    {
        // Splits off the final character, so "LightBlue2" becomes ("LightBlue", 2). Only
        // single-digit numbers are handled.
        var propertyType = transformName.Substring(0, transformName.Length - 1);
        var number = transformName.Substring(transformName.Length - 1);
        return (propertyType, Int32.Parse(number));
    }

    private GameObject GetBoardPlanePropertyObject(string name, int number)
    {
        var container = GameManager2.PropertiesGameObjectsContainer.transform;
        return container.Find(name + number).gameObject;
    }

    private void InitPropertySet(string type, int totalNeededForSet)
    {
        for (var i = 0; i < totalNeededForSet; i++)
        {
            var propertyObject = GetBoardPlanePropertyObject(type, i);
            var property = propertyObject.GetComponent<Property>();
            // i rises from 0 on an empty list, so Insert acts as an append and the list position
            // equals the name's digit.
            PropertiesDictionary[type].Insert(i, property);
        }
    }

    /// <summary>
    /// True only when every property in the group carries the player's serverId. Owning one of two
    /// Brown gives count 1 against 2, so the result is false.
    /// </summary>
    public static bool DoesPlayerOwnPropertySet(Player2 player, string propertyName)
    {
        var playerServerId = player.serverId.Value;
        var count = 0;
        foreach (var property in PropertiesDictionary[propertyName])
        {
            if (property.ownerServerId.Value == playerServerId)
            {
                count += 1;
            }
        }

        return count == PropertiesDictionary[propertyName].Count;
    }

    public static int AmountOfRailroadsPlayerOwns(Player2 player)
    {
        var playerServerId = player.serverId.Value;
        var count = 0;
        foreach (var property in PropertiesDictionary["Railroad"])
        {
            if (property.ownerServerId.Value == playerServerId)
            {
                count += 1;
            }
        }

        // A count of zero is raised to 1, so the caller's "minus one" index is never negative. An
        // owner of three railroads gets RailroadLandedPrices[2] = 100.
        return Mathf.Max(1, count);
    }

    public static int GetPropertyBasePrice(Property property,
        int houses = 0)
    {
        // Railroads and utilities have fixed prices, and every other type uses the colour
        // property's basePrice. The houses argument does not enter the result.
        var propertyType = property.propertyType;
        switch (propertyType)
        {
            case "Railroad":
                return 200;
            case "Utility":
                return 150;
            default:
                var colorProperty = property as ColorProperty;
                return colorProperty.basePrice;
        }
    }

    public static int GetPropertyRentPrice(Property property)
    {
        var propertyType = property.propertyType;
        switch (propertyType)
        {
            case "Railroad":
                // The owner is found from the property's ownerServerId, and that owner's railroad
                // count selects the price.
                return RailroadLandedPrices[AmountOfRailroadsPlayerOwns(PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value)) - 1];
            case "Utility":
                var utilityOwner = PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value);
                return GameManager2.GetLastRoll() * DiceLandedMultipliers[DoesPlayerOwnPropertySet(utilityOwner, "Utility") ? 1 : 0];
            default:
                var colorProperty = property as ColorProperty;
                var setIsOwned = true;
                var houses = colorProperty.houses.Value;
                // The set counts as owned when every group member has the same owner id as this
                // property.
                foreach (var p in PropertiesDictionary[colorProperty.PropertyColor])
                {
                    if (p.ownerServerId.Value != colorProperty.ownerServerId.Value)
                    {
                        setIsOwned = false;
                        break;
                    }
                }

                // Example: without the full set the result is playerLandedPrice. A full set with
                // no houses gives playerLandedPriceSet, and two houses give
                // playerLandedPricePerHouse[1].
                if (!setIsOwned) return colorProperty.playerLandedPrice;
                if (houses == 0)
                {
                    return colorProperty.playerLandedPriceSet;
                }

                return colorProperty.playerLandedPricePerHouse[houses - 1];
        }
    }

    public static List<Property> GetProperties()
    {
        return PropertiesArray;
    }
}
