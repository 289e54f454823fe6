/*
 * Opens a house advert's store page: Amazon builds prefix the id with the amzn scheme and open it;
 * others pass it to the native store plugin.
 */
using UnityEngine;

internal class AVHouseAdInterface
{
    public static void OpenHouseAdUrl(string urlLink, string fromSlotId)
    {
		
		if (GameData.CompileForAmazon)
		{
			urlLink = "amzn://apps/android?p=" + urlLink;
		}
		
        if (GameData.CompileForAmazon)
        {
            Application.OpenURL(urlLink);
        }
        else {
            PluginInterface.NativeInstance.OpenStoreToApp(urlLink);
        }
		
    }

    public static void OpenMoreGamesPage()
    {
    }
}
