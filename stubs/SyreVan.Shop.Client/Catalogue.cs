// Stands in for the voice shop's catalogue client (SyreVan.Shop.Client.Catalogue). The shop is a server
// this build can't reach, so listing its voices fails the way an unreachable shop does; callers show no shop voices.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using SyreVan.Shop.Shared;

namespace SyreVan.Shop.Client
{
    public static class Catalogue
    {
        public static Task<VoiceInfo[]> IndexVoicesAsync(string appName, string appVersion, string osName, string osVersion)
        {
            return Task.FromException<VoiceInfo[]>(new HttpRequestException("The voice shop can't be reached."));
        }
    }
}
