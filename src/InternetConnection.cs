using UnityEngine;

public class InternetConnection
{
    /// <summary>
    /// True while the engine reports the network as reachable.
    /// </summary>
    public static bool InternetActive()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
