/*
 * Fetches an upgrade.json document from one of two base URLs and keeps the entry stored under the
 * given upgrade name. It exposes that entry's version, log and download URL. Connect must succeed
 * before those properties hold values; until then Version and Log are null.
 */
using BRIRILIO.Model;
using BRIRILIO.Protocol;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BRIRILIO.Helper
{
    public class UpdateHelper : IDisposable
    {
        private UpdateModel update;
        private string availableUrl = null;
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public readonly string upgradeName;
        public string fullDownloadUrl => availableUrl + update?.download;
        public Version Version => update?.Version;
        public string Log => update?.log;

        public UpdateHelper(string upgradeName)
        {
            this.upgradeName = upgradeName;
        }

        public async Task<bool> Connect()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(5);
                    string content = null;
                    async Task<string> GetContent(string url)
                    {
                        // The base URL is recorded before the request, so after a fallback
                        // fullDownloadUrl uses the second address.
                        availableUrl = url;
                        var response = await client.GetAsync($"{url}/upgrade/upgrade.json", cts.Token);
                        return await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                    }
                    try
                    {
                        content = await GetContent(DeviceInfo.DeviceUpgradeUrl1);
                    }
                    catch
                    {
                        content = await GetContent(DeviceInfo.DeviceUpgradeUrl2);
                    }
                    JObject obj = JObject.Parse(content);
                    if (obj.ContainsKey(upgradeName))
                    {
                        var data = obj[upgradeName];
                        update = data.ToObject<UpdateModel>();
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        public bool VersionCheck(Version current_version)
        {
            // For example, a fetched 1.2.0 against a current 1.1.5 returns true.
            return Version > current_version;
        }

        public void Dispose()
        {
            cts.Cancel();
        }
    }
}
