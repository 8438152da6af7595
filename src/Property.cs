/*
 * Networked board property whose owner and mortgage state live in server-written SyncVars, with a
 * child text label mirroring displayName and a child light named "Point Light". Start-up on both
 * server and client caches the label and darkens the light, and Update then keeps the label
 * current. Mortgage and unmortgage run on the server and move money through EconomyManager2 using
 * the base price from PropertiesManager2. Light requests go to the server, which relays them to
 * all observers as Pixelplacement intensity tweens.
 */
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using TMPro;
using UnityEngine;
using Pixelplacement;

public class Property : NetworkBehaviour
{

    public string displayName;
    public string propertyType;
    /// <summary>
    /// -1 means unowned; mortgaging compares this value against the player's serverId.
    /// </summary>
    public readonly SyncVar<int> ownerServerId = new(-1);
    public readonly SyncVar<bool> mortgaged = new(false);
    private TMP_Text _textLabel;

    private void InitText()
    {
        // Objects with no children keep _textLabel null, which makes Update skip label syncing.
        if (transform.childCount == 0)
        {
            return;
        }
        if (transform.GetChild(0) != null)
        {
            // GetComponentInChildren searches this object and all of its descendants, so the label
            // found need not sit on child 0.
            _textLabel = GetComponentInChildren<TMP_Text>();
        }

    }
    private void InitPointLight()
    {
        Transform pointLight = transform.Find("Point Light");
        if (pointLight != null)
        {
            pointLight.gameObject.GetComponent<Light>().intensity = 0f;
        }
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        InitText();
        InitPointLight();
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        InitText();
        InitPointLight();
    }


    [ServerRpc]
    public void SetOwnerServerId(int serverId)
    {
        ownerServerId.Value = serverId;
    }

    private void Update()
    {
        if (_textLabel == null)
        {
            return;
        }

        if (_textLabel.text != displayName)
        {
            _textLabel.text = displayName;
        }
    }

    [ServerRpc(RequireOwnership = false)]
    public void MortgagePropertyServer(Player2 player, NetworkConnection conn = null)
    {
        // Rejects an already-mortgaged property, a player who is not the owner, or a remote caller
        // whose connection is not that player's; on remote calls FishNet fills conn with the
        // caller.
        if (mortgaged.Value || ownerServerId.Value != player.serverId.Value || (conn != null && conn != player.Owner))
        {
            return;
        }
        mortgaged.Value = true;
        // For a base price of 250, RoundToInt(125) pays out 125.
        EconomyManager2.AddMoney(player, Mathf.RoundToInt(PropertiesManager2.GetPropertyBasePrice(this) * 0.5f));
    }
    
    [ServerRpc(RequireOwnership = false)]
    public void UnmortgagePropertyServer(Player2 player)
    {
        // Slightly more expensive than mortgaging: 10% of the base price on top
        if (EconomyManager2.AttemptMakePurchaseBaseStatic(player, Mathf.RoundToInt(PropertiesManager2.GetPropertyBasePrice(this) * 0.6f), false))
        {
            // With a base price of 250, clearing the mortgage costs RoundToInt(150) = 150.
            mortgaged.Value = false;
        }
        else
        {
            Debug.Log("Penis fart motehrfucker face");
        }
    }
    
    private void EnablePointLightPrivate(float length)
    {
        Transform pointLight = transform.Find("Point Light");
        if (pointLight == null)
        {
            return;
        }
        var light = pointLight.gameObject.GetComponent<Light>();
        Tween.LightIntensity(light, .1f, length, 0);
    }

    private void DisablePointLightPrivate(float length)
    {

        Transform pointLight = transform.Find("Point Light");
        if (pointLight == null)
        {
            return;
        }
        var light = pointLight.gameObject.GetComponent<Light>();
        Tween.LightIntensity(light, 0f, length, 0);
    }

    [ServerRpc(RequireOwnership = false)]
    public void EnablePointLight(float length)
    {
        // ObserversRpc runs on clients, so the server also calls the private method to update its
        // own copy.
        EnablePointLightObservers(length);
        EnablePointLightPrivate(length);
    }

    [ObserversRpc]
    public void EnablePointLightObservers(float length)
    {
        EnablePointLightPrivate(length);
    }

    [ServerRpc(RequireOwnership = false)]
    public void DisablePointLight(float length)
    {
        DisablePointLightObservers(length);
        DisablePointLightPrivate(length);
    }

    [ObserversRpc]
    public void DisablePointLightObservers(float length)
    {
        DisablePointLightPrivate(length);
    }
    
    public void SetPointLightColor(Color color)
    {
        Transform pointLight = transform.Find("Point Light");
        if (pointLight == null)
        {
            return;
        }

        var light = pointLight.gameObject.GetComponent<Light>();


        // Fades the color over 1.5 seconds on the calling instance only; unlike intensity, color
        // is not relayed to observers.
        Tween.Value(light.color, color, newColor => light.color = newColor, 1.5f, 0);
    }
}
