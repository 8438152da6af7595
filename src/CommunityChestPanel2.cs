/*
 * Card panel for a community chest spot. Setup stores the property without touching the name text,
 * and DoRandom forwards to the RandomCardPanel on the same object.
 */
using TMPro;
using UnityEngine;


public class CommunityChestPanel2 : CardPanel2
{
    private RandomCardPanel randomCardPanel;
    
    private void Awake()
    {
        randomCardPanel = GetComponent<RandomCardPanel>();
    }

    public override void Setup(Property _property)
    {
        property = _property;
    }

    public void DoRandom(Player2 player)
    {
        randomCardPanel.DoRandom(player);
    }
}
