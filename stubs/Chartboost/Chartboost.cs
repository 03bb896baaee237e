// Stand-in for the Chartboost SDK (ChartboostSDK: Chartboost, CBLocation, CBInPlay): in-play ads with a blank 256x256 icon; show and click are printed.
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString() => name;
    }

    public class CBInPlay
    {
        public Texture2D appIcon;
        readonly CBLocation location;

        internal CBInPlay(CBLocation location)
        {
            this.location = location;
            appIcon = new Texture2D(256, 256);
        }

        public void show()
        {
            Debug.Log("[Chartboost] in-play ad shown at " + location);
        }

        public void click()
        {
            Debug.Log("[Chartboost] in-play ad clicked at " + location);
        }
    }

    public static class Chartboost
    {
        static readonly Dictionary<CBLocation, CBInPlay> cached = new Dictionary<CBLocation, CBInPlay>();

        public static void cacheInPlay(CBLocation location)
        {
            cached[location] = new CBInPlay(location);
            Debug.Log("[Chartboost] in-play ad cached at " + location);
        }

        // Hands out the cached ad once; null until cacheInPlay runs again.
        public static CBInPlay getInPlay(CBLocation location)
        {
            CBInPlay ad;
            if (!cached.TryGetValue(location, out ad)) return null;
            cached.Remove(location);
            return ad;
        }

        // Called by EngineHost.Reset: nothing cached.
        static void ResetState()
        {
            cached.Clear();
        }
    }
}
