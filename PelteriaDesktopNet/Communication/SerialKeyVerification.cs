using Pelteria.Dto;
using Pelteria.Util;
using System.Net.Http.Json;

namespace Pelteria.Communication
{
    /// <summary>
    /// The licence check: a serial key counts only when the licence server whose URL the settings hold
    /// accepts it. Until then Pelteria is not activated.
    /// </summary>
    public class SerialKeyVerification
    {
        private class LicenseAnswer
        {
            public bool Activated { get; set; }
            public string Message { get; set; }
        }

        private static readonly HttpClient http = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

        public static SerialKeyVerification Instance { get; } = new SerialKeyVerification();

        /// <summary>
        /// Already completed when no check ever started, so WaitSKCheck returns at once.
        /// </summary>
        private Task check = Task.CompletedTask;
        private string statusMessage = "Pelteria is not activated.";

        /// <summary>Verifies the activated key, if there is one, with the licence server.</summary>
        public void StartSerialKeyCheck()
        {
            string serialKey = GlobalParameters.Config.SerialKey;
            // Without a saved key no request is made, and the status stays not activated.
            if (!string.IsNullOrEmpty(serialKey))
            {
                statusMessage = "Checking the licence...";
                check = Task.Run(() => AskLicenseServer("verify", serialKey));
            }
        }

        public void ActivateWithSerialKey(ActivationInfoDto activationInfo, Action<string> onEnd)
        {
            string serialKey = activationInfo?.SerialKey?.Trim();
            if (string.IsNullOrEmpty(serialKey))
            {
                statusMessage = "Enter a serial key to activate Pelteria.";
                onEnd(statusMessage);
                return;
            }
            statusMessage = "Activating...";
            check = Task.Run(() =>
            {
                AskLicenseServer("activate", serialKey);
                // Runs on the pool thread, after statusMessage holds the result.
                onEnd(statusMessage);
            });
        }

        private void AskLicenseServer(string action, string serialKey)
        {
            bool activated = false;
            try
            {
                // Posts {serialKey} to the server URL plus /verify or /activate; a trailing slash
                // in the URL is dropped so the path has one.
                var response = http.PostAsJsonAsync(GlobalParameters.Config.LicenseServerUrl.TrimEnd('/') + "/" + action, new { serialKey }).Result;
                LicenseAnswer answer = null;
                // A body that is not the expected JSON leaves answer null, which counts as
                // refused.
                try
                {
                    answer = response.Content.ReadFromJsonAsync<LicenseAnswer>().Result;
                }
                catch (Exception)
                {
                }
                activated = response.IsSuccessStatusCode && answer?.Activated == true;
                if (activated)
                {
                    statusMessage = "Pelteria is activated.";
                    GlobalParameters.Config.SerialKey = serialKey;
                }
                else
                {
                    // Any answer but an accepted one clears the saved key. Only an unreachable
                    // server, in the catch below, keeps it.
                    statusMessage = "Activation refused: " + (answer?.Message ?? response.ReasonPhrase);
                    GlobalParameters.Config.SerialKey = null;
                }
                GlobalParameters.SaveData(forceWrite: true);
            }
            catch (Exception e)
            {
                statusMessage = "The licence server could not be reached: " + (e.InnerException ?? e).Message;
            }
            SystemStatus.SetStatus(StatusItem.License, activated ? StatusLevel.Info : StatusLevel.Warning, statusMessage);
        }

        public static void WaitSKCheck()
        {
            // Waits 60 s at most; a slower check goes on running afterwards.
            Instance.check.Wait(TimeSpan.FromSeconds(60));
        }

        public static string LicenseStatusBarMessage()
        {
            return Instance.statusMessage;
        }
    }
}
