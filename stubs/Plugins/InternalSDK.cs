// Stand-in for the native plugin SDK: native alert and store-rating calls, logged instead of shown.
using UnityEngine;

public class InternalSDK
{
    /// <summary>
    /// The last message popAlertDialog was given.
    /// </summary>
    public string lastAlert;
    public int rateUsCount;

    public void popAlertDialog(string message)
    {
        lastAlert = message;
        Debug.Log("Alert: " + message);
    }

    public void rateUs()
    {
        rateUsCount++;
        Debug.Log("Rate us requested");
    }
}
