/*
 * Serves the analysis endpoints under api/analysis for the local front end. Most actions forward
 * straight to the shared AppSession.AnalysisSession, so they depend on AppSession.Initialize
 * having created it. The list action instead reads stored analyses through an AnalysisService
 * taken from the service locator. Upload saves the first posted file to the temp folder and
 * returns the text extracted from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Pelteria.Communication;
using Pelteria.Cef;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Pelteria.Diagnostics;
using Pelteria.DocumentParser;
using Pelteria.Dto;
using Pelteria.PlagiarismAnalyzer;
using Pelteria.PlagiarismAnalyzer.Persistence;
using Pelteria.Settings;
using Pelteria.Util;
using TellaRix;
using Microsoft.Extensions.Hosting;

// For more information on enabling Web API for empty projects, visit https://go.microsoft.com/fwlink/?LinkID=397860

namespace Pelteria.NetCore.KestrelApi
{
    [Route("api/analysis")]
    [ApiController]
    public class AnalysisController : ControllerBase
    {
        private readonly AnalysisService analysisService;

        /// <summary>
        /// ASP.NET Core creates a controller per request, so the locator lookup runs on every
        /// request.
        /// </summary>
        public AnalysisController()
        {
            this.analysisService = TellaRix.ServiceLocator.Default.Get<AnalysisService>();
        }

        [HttpPost("start")]
        public ActionResult<AnalysisStateResponseDto> StartAnalysisAsync(StartAnalysisRequestDto startAnalysisDto)
        {
            // The response carries only the new task's Uuid; the client uses it with the result
            // endpoint.
            AnalysisTask task = AppSession.AnalysisSession.StartAnalysisAsync(startAnalysisDto);

            return new AnalysisStateResponseDto()
            {
                AnalysisUuid = task.Uuid.ToString(),
            };
        }

        [HttpPost("abort")]
        public AnalysisStateResponseDto AbortAnalysisAsync()
        {
            AppSession.AnalysisSession.Abort();

            // The reported status is NA whatever state the session was in before the abort.
            return new AnalysisStateResponseDto()
            {
                AnalysisStatus = AnalysisExecutionStatus.NA,
            };
        }

        [HttpPost("compare")]
        public ActionResult<TextComparisonDto> Compare([FromBody] PlainTextDto url)
        {
            // The posted text goes to the session together with Guid.Empty as the identifier.
            return AppSession.AnalysisSession.CompareWith(Guid.Empty, url.Value);
        }

        [HttpGet("result")]
        public ActionResult<AnalysisResultDto> GetResult(string uuid)
        {
            // A missing or malformed uuid makes Guid.Parse throw, so the request fails instead of
            // returning a result.
            return AppSession.AnalysisSession.GetAnalysisResult(Guid.Parse(uuid));
        }

        [HttpPut("result/references")]
        public AnalysisStateResponseDto UpdateResultInclusion(ResultUpdateInfoDto resultUpdateInfo)
        {
            AppSession.AnalysisSession.UpdateResultInclusion(resultUpdateInfo);

            // With the default formatters, a null result is sent as an empty 204 response.
            return null;
        }

        [HttpPut("result/config")]
        public AnalysisStateResponseDto UpdateResultConfig(ResultConfigDto resultConfigDto)
        {
            return null;
        }

        [HttpGet("state")]
        public ActionResult<PelteriaStateDto> GetState()
        {
            return AppSession.AnalysisSession.GetCurrentState();
        }

        [HttpGet]
        public List<AnalysisDto> GetList()
        {
            // Each stored analysis is flattened into a DTO, with the Guid rendered as a string and
            // a null Status replaced by the enum's default value.
            return analysisService.List()
                .Select(s => new AnalysisDto()
                {
                    FileFullPath = s.FileFullPath,
                    OriginalFileNameOnly = s.OriginalFileNameOnly,
                    Uuid = s.Uuid.ToString(),
                    AnalysisStatus = s?.Status ?? default(AnalysisExecutionStatus),
                    StartTime = s.StartTime,
                    EndTime = s.EndTime
                })
                .ToList();
        }

        [HttpPost("upload")]
        [Consumes("multipart/form-data")]
        [Produces("text/plain")]
        public async Task<ActionResult<string>> FileUpload()
        {
            try
            {
                // The return inside the loop means only the first file is handled. A form with no
                // files falls through and returns null.
                foreach (var file in Request.Form.Files)
                {
                    // An empty file is rejected with a WebException, which the catch below logs
                    // and rethrows.
                    if (file.Length == 0)
                        throw new WebException("Failed");

                    // Path.GetFileName strips any directory part of the client-supplied name.
                    // File.Create overwrites an earlier upload with the same name.
                    string localFileName = Path.Combine(Paths.TempDir, Path.GetFileName(file.FileName));

                    using (var filestream = System.IO.File.Create(localFileName))
                    {
                        await file.CopyToAsync(filestream);

                        // The data is flushed and the file closed before the extractor opens it by
                        // path.
                        filestream.Flush();
                        filestream.Close();

                    }

                    // The extracted text is the response body, sent as text/plain.
                    return FileTextExtractor.Default.ExtractText(localFileName);
                }

            }
            catch (Exception e)
            {
                // Logged under the "Upload" tag and rethrown, so the client still receives an
                // error.
                Logger.Log(e, "Upload");
                throw;
            }


            return null;
        }
    }
}
