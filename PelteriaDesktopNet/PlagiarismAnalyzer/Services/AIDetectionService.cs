using Pelteria.Util;
using System.Net.Http.Json;
using System.Text.Json;

namespace Pelteria.PlagiarismAnalyzer.Services
{
    /// <summary>Asks the AI-detection service whose URL the settings hold how likely the text was written by an AI.</summary>
    public class AIDetectionService
    {
        public enum AIDetectionStatusEnum
        {
            NotRequested,
            RespondsSuccessfully,
            Failed
        }

        /// <summary>
        /// One client shared by all instances; the 60-second timeout applies to each request.
        /// </summary>
        private static readonly HttpClient http = new HttpClient() { Timeout = TimeSpan.FromSeconds(60) };

        /// <summary>Posts the result's text; the service's answer (aiProbability) and the status go into the result.</summary>
        public void Detect(AnalysisResult result, CancellationToken cancellationToken)
        {
            try
            {
                // .Result blocks the analysis thread until the service answers or the timeout
                // ends.
                var response = http.PostAsJsonAsync(GlobalParameters.Config.AIDetectionServiceUrl, new { text = result.Text }, cancellationToken).Result;
                response.EnsureSuccessStatusCode();
                // The answer must be a JSON object with a numeric aiProbability; anything else
                // throws and sets Failed.
                result.AIProbability = response.Content.ReadFromJsonAsync<JsonElement>(cancellationToken).Result.GetProperty("aiProbability").GetDouble();
                result.AIDetectionStatus = AIDetectionStatusEnum.RespondsSuccessfully;
            }
            catch (Exception)
            {
                result.AIDetectionStatus = AIDetectionStatusEnum.Failed;
                // Rethrown so that RunStep also marks the step Failed.
                throw;
            }
        }
    }
}
