/*
 * Awake copies the inspector layer mask into a static field, so code without an instance can read
 * it.
 */
using UnityEngine;
using UnityEngine.Events;
using FishNet.Object;
using FishNet.Object.Synchronizing;

public class DiceScript : MonoBehaviour
{
    public LayerMask diceNumberMask;

    public static LayerMask DiceLayerMask;

    void Awake()
    {
        DiceLayerMask = diceNumberMask;
    }
}
