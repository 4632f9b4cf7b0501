/*
 * Holds per-game settings as a Unity ScriptableObject asset, whose public fields Unity serializes
 * and shows in the Inspector. Other code reads the values from the asset, and nothing here
 * validates them.
 */
namespace atlas
{
    using UnityEngine;

    /// <summary>
    /// Field initializers only set defaults for newly created assets; values saved in an existing
    /// asset replace them when it loads.
    /// </summary>
    public class GameConfig : ScriptableObject
    {
        // Game Information
        public string       ggi;
        public string       publisher;
        public string       pid;

        public string       client_id;


        public string       gamespace;

        public string       dowloadSource;
        public string       version;
        public string       igp_code;
        public string       game_operator;
        public string       janus_scopes;

        public string       adsUnityAppId;
        public string       adsVungleAppId;
        public string       adsAdMobAppId;
        public string       adsIronSourceAppId;


        // 0 for using actual strategy, >0 in OnlineLibs
        public int          crmRefreshPeriod   = 0;

        public int          linkCredentialFlow = 0;

        // Credential for Iap Signature
        public string       iapSignature1;
        public long         iapSignature2       =   0;
        public long         iapSignature3       =   0;

        public string       shareLink;

        public string       facebookPageLink;

        public string       rateGameLink;
        public bool         useShortLinkForRateGame = false;

        public string       updateGameLink;
        public bool         useShortLinkForUpdateGame = false;

        public bool         enableLocalPN       =   false;
        public bool         enableOnlinePN      =   false;

	    /// <summary>
	    /// Defaults to true, unlike the other flags in this class, which default to false.
	    /// </summary>
	    public bool         autoDatacenterSelect = true;
    }
}
