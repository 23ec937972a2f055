// Stand-in for the ad networks' servers: what they have to serve, from their caller.
using System.Collections.Generic;

namespace AdServer
{
    public sealed class Inventory
    {
        /// <summary>SyreVex campaigns, keyed as the campaign list's JSON.</summary>
        public List<Dictionary<string, object>> Campaigns { get; set; } = new List<Dictionary<string, object>>();

        /// <summary>Banner ads, keyed as the banner's ad JSON; served in turn.</summary>
        public List<Dictionary<string, object>> TextAds { get; set; } = new List<Dictionary<string, object>>();

        /// <summary>Interstitial ads, keyed as the interstitial's ad JSON; served in turn.</summary>
        public List<Dictionary<string, object>> InterstitialAds { get; set; } = new List<Dictionary<string, object>>();

        /// <summary>Image bytes by the URL the ads name.</summary>
        public Dictionary<string, byte[]> Images { get; set; } = new Dictionary<string, byte[]>();
    }

    public sealed class ReceivedRequest
    {
        public string Method { get; set; }
        public string Host { get; set; }
        public string Path { get; set; }
        public Dictionary<string, string> Query { get; set; }
        public Dictionary<string, string> Form { get; set; }
    }
}
