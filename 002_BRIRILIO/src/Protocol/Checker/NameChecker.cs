/*
 * Looks up release information for one device name. Connect downloads upgrade.json from the update
 * host, finds the top-level property named after the device and turns it into a CheckerModel
 * stamped with the host it came from. Dispose cancels the shared token, which cancels a request
 * still running on another thread and makes IsCanceled true.
 */
using System;
using BRIRILIO.Model.Controller.ViewObject;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIRILIO.Protocol.Checker;

public class NameChecker(string deviceName) : IDisposable
{
    private readonly CancellationTokenSource _cts = new();

    public bool IsCanceled => _cts.IsCancellationRequested;

    public bool Connect(out CheckerModel checker)
    {
        // Assigned up front because an out parameter must be set on every path, including each
        // false return.
        checker = null!;
        try
        {
            using var client = new HttpClient();

            string GetByUrl(string url)
            {
                var requestUrl = url + "/upgrade/upgrade.json";
                // Blocks on the results; a non-success status throws from EnsureSuccessStatusCode.
                var response = client.GetAsync(requestUrl, _cts.Token).Result;
                return response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
            }

            string baseUrl;
            string json;
            try
            {
                baseUrl = "https://www.updates.example";
                json = GetByUrl(baseUrl);
            }
            catch
            {
                // A failed first request is tried once more; if that one also throws, the outer
                // catch makes Connect return false.
                baseUrl = "https://www.updates.example";
                json = GetByUrl(baseUrl);
            }

            // Uses only a top-level property whose name matches deviceName under the current
            // culture; if there is none, the method falls through to false.
            if (JObject.Parse(json).TryGetValue(deviceName, StringComparison.CurrentCulture, out var token))
            {
                checker = token.ToObject<CheckerModel>()!;
                checker.AvailableUrl = baseUrl;
                return true;
            }
        }
        catch
        {
        }

        return false;
    }

    public void Dispose()
    {
        _cts.Cancel();
    }
}
