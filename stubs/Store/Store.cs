// Stand-in for the app store's billing service (Google Play / App Store purchases): every purchase is
// answered unpaid, unless a test has called PayNextPurchase first.
using System;
using UnityEngine;

public static class Store
{
    static bool payNext;

    static Store()
    {
        EngineLoop.Resetting += () => payNext = false;
    }

    /// <summary>For tests only: the next purchase is answered paid (once).</summary>
    public static void PayNextPurchase() => payNext = true;

    /// <summary>Asks to buy a product; the answer (paid or not) comes at once.</summary>
    public static void Purchase(string productId, Action<bool> answer)
    {
        bool paid = payNext;
        payNext = false;
        answer(paid);
    }
}
