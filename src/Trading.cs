using System.Collections.Generic;
using UnityEngine;

public class Trading : MonoBehaviour
{
    public class TradeOffer
    {
        public Player2 sendPlayer;
        public Player2 receivePlayer;
        public int OfferMoney;
        public int WantMoney;
        public List<Property> OfferProperties = new List<Property>();
        public List<Property> WantProperties = new List<Property>();
    }

    public class PropertiesOwnershipPair
    {
        public Player2 player;
        public List<Property> properties = new List<Property>();
    }
}
