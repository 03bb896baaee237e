/*
 * Reports whether the device has a network route: true for local-area or carrier data
 * reachability, false when unreachable.
 */
using UnityEngine;
 
public class ModelConnection : MonoBehaviour {
 
    public bool IsNetworkAvailable()
    {
		NetworkReachability state = Application.internetReachability;

		if(state == NetworkReachability.NotReachable)
		{
			return false;
		}
		else if(state == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			return true;

		}
		else if(state == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			return true;
		}

		return false;
    }
}
