/*
 * Serializable holder for store link prefixes and for page and ad IDs, kept on SettingsData for
 * editing in the inspector.
 */
using System;

[Serializable]
public class ServicesLinks
{
    public const string GooglePlayBaseURL = "market://details?id=";
    public const string ITunesBaseURL = "itms-apps://itunes.apple.com/app/id";

    public string ITunesPageID;
    public string FacebookPageID;
	public string FacebokPageName;
	public string UnityAdsGameId;
}
