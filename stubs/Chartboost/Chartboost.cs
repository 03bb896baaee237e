// Stand-in for the Chartboost SDK (ChartboostSDK: Chartboost, CBLocation, CBInPlay): in-play ads with a blank 256x256 icon
// named after the ad's number, cached again after each one handed out (the Auto setting); show and click are printed.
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

        internal CBInPlay(CBLocation location, int number)
        {
            this.location = location;
            appIcon = new Texture2D(256, 256) { name = "inplay_icon_" + number };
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
        static int count;

        public static void cacheInPlay(CBLocation location)
        {
            cached[location] = new CBInPlay(location, ++count);
            Debug.Log("[Chartboost] in-play ad cached at " + location);
        }

        // Hands out the cached ad once and caches the next, as the Auto in-play setting does; null before cacheInPlay.
        public static CBInPlay getInPlay(CBLocation location)
        {
            CBInPlay ad;
            if (!cached.TryGetValue(location, out ad)) return null;
            cacheInPlay(location);
            return ad;
        }

        // Called by EngineHost.Reset: nothing cached.
        static void ResetState()
        {
            cached.Clear();
            count = 0;
        }
    }
}
