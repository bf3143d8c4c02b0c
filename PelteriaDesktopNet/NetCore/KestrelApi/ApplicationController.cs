/*
 * Serves the application-level endpoints under api: reading and saving user settings and the
 * language, serial key activation and its status message, and closing the app. Saved settings also
 * push the local index folders into the shared analysis session when one exists. Closing stops the
 * Kestrel host, which lets Program end the CEF message loop.
 */
using Pelteria.Communication;
using Pelteria.Dto;
using Pelteria.Settings;
using Pelteria.Util;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using TellaRix;

// For more information on enabling Web API for empty projects, visit https://go.microsoft.com/fwlink/?LinkID=397860

namespace Pelteria.NetCore.KestrelApi
{
    [Route("api")]
    [ApiController]
    [Consumes("application/json")]
    [Produces("application/json")]
    [ApiVersion("1")]
    public class ApplicationController : ControllerBase
    {
        private readonly SettingsService settingsService;
        private readonly IHostApplicationLifetime hostApplicationLifetime;

        /// <summary>
        /// The lifetime comes from dependency injection, while each controller instance builds its
        /// own SettingsService.
        /// </summary>
        public ApplicationController(IHostApplicationLifetime hostApplicationLifetime)
        {
            this.hostApplicationLifetime = hostApplicationLifetime;
            this.settingsService = new SettingsService();
        }

        [HttpGet("settings")]
        public ActionResult<SettingsUser> GetSettings()
        {
            return settingsService.GetCurrent();
        }

        [HttpPost("settings")]
        public ActionResult<string> SaveSettings([FromBody] SettingsUser settingsUser)
        {                       
            settingsService.Save(settingsUser);
            // The null-conditional call skips the update when AppSession.Initialize never created
            // the session.
            AppSession.AnalysisSession?.UpdateLocalFolderToRepository(settingsUser.LocalSearchIndexFolders);
            return "ok";
        }

        [HttpPost("settings/language")]
        public ActionResult<string> SaveLanguage([FromBody] PlainTextDto language)
        {            
            settingsService.SetLanguage(language.Value);
            return "ok";
        }

        [HttpPost("activation")]
        public ActionResult<string> SaveActivation([FromBody] ActivationInfoDto activationInfo)
        {          
            // The completion callback does nothing, so "ok" is returned without waiting for or
            // reporting the activation outcome.
            SerialKeyVerification.Instance.ActivateWithSerialKey(activationInfo, _ => { });
            return "ok";
        }

        [HttpGet("activation")]
        public ActionResult<string> GetActivationStatus()
        {
            // WaitSKCheck runs first, so the status message is read only after it returns.
            SerialKeyVerification.WaitSKCheck();
            return SerialKeyVerification.LicenseStatusBarMessage();
        }

        [HttpPost("application/close")]
        public ActionResult<string> PelteriaClose()
        {
            // StopApplication makes the host's blocking Run call in Program return, and Program
            // then stops the CEF message loop.
            hostApplicationLifetime.StopApplication();
            return "ok";
        }
    }
}
