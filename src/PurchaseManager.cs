/*
 * Stores the purchase id and callback in static fields and invokes the callback immediately;
 * OnPurchaseConfirm can invoke the stored callback again later.
 */
using System;
using UnityEngine;

public class PurchaseManager : MonoBehaviour
{
    public static int purchaseId = 0;
    public static Action onPurchaseConfirm;

    void Start()
    {
        DontDestroyOnLoad(this);
    }

    public static void Purchase(int _purchaseId, Action _onPurchaseConfirm)
    {
        purchaseId = _purchaseId;
        onPurchaseConfirm = _onPurchaseConfirm;
        onPurchaseConfirm();
    }

    public void OnPurchaseConfirm()
    {
        if (onPurchaseConfirm != null)
        {
            onPurchaseConfirm();
        }
    }
}
