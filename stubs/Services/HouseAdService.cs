// Stand-in for the studio's house-ad server behind PluginInterface.HouseAdInstance. The server is
// not reachable here: fetching says so, and no slot has an ad.
using UnityEngine;

public class HouseAdService : PluginInterface.AVHouseAdsInterface
{
    public void GetXMLFromServer(bool b) => Debug.Log("[house ads] the house-ad server is not reachable; no ads loaded");

    public AVHouseAd GetAdFromSlot(string slotId) => null;
}
