// Stand-in for UniRate (the "rate this app" prompt): records each request; no store page is opened.
using UnityEngine;

public class UniRate
{
    static UniRate instance;

    static UniRate() { EngineLoop.Resetting += () => instance = null; }

    public static UniRate Instance => instance ??= new UniRate();

    /// <summary>How many times the game asked for the rating prompt.</summary>
    public int rateRequests;

    public void RateIfNetworkAvailable() => rateRequests++;
}
