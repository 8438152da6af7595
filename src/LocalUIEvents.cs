/*
 * Static event hub: InvokeMoneyChangedEvent passes previous and next money to MoneyChangedEvent
 * subscribers and does nothing when there are none.
 */
using System;
using UnityEngine;

public class LocalUIEvents : MonoBehaviour
{
    private static LocalUIEvents instance;

    void Awake()
    {
        instance = this;
    }
    
    public static Action<int, int> MoneyChangedEvent;

    public static void InvokeMoneyChangedEvent(int prev, int next)
    {
        MoneyChangedEvent?.Invoke(prev, next);
    }
}
