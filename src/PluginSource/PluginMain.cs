/*
 * Sends plain-text mail over SMTP using the loaded mail settings. The same SendMail method is
 * exposed three ways: as the registered IEmailSender feature, as a schedulable task, and through
 * the web methods, which hold a reference to this instance. Each call builds a fresh SMTP client
 * from the current settings, so a change to the settings takes effect on the next send.
 */
using ModuleShared;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;

namespace EmailSenderPlugin
{
    public interface IEmailSender
    {
        Task<ActionResult> SendMail(string To, string Subject, string Message, MailPriority Priority = MailPriority.Normal);
    }

    public class PluginMain : AMPPlugin, IEmailSender
    {
        private readonly MailSettings settings = new MailSettings();
        private readonly ILogger log;
        private readonly IFeatureManager features;

        public PluginMain(IConfigSerializer config, ILogger log, IFeatureManager features)
        {
            // The loaded settings replace the field's default instance; SettingStores yields this
            // same object, and SendMail reads its SMTP section on every call.
            settings = config.Load<MailSettings>();
            this.log = log;
            this.features = features;
        }
        public override void Init(out WebMethodsBase APIMethods)
        {
            APIMethods = new WebMethods(this);
            features.RegisterFeature<IEmailSender>(this);
        }

        [ScheduleableTask("Send an email")]
        public async Task<ActionResult> SendMail(string To, string Subject, string Message, MailPriority Priority = MailPriority.Normal)
        {
            // A blank or whitespace-only username leaves Credentials null, so no login is
            // attempted and Password is ignored; the client is disposed when the method returns.
            using (var smtp = new SmtpClient(settings.SMTP.Host, settings.SMTP.Port)
            {
                EnableSsl = settings.SMTP.UseSSL,
                Credentials = string.IsNullOrWhiteSpace(settings.SMTP.Username) ? null : new System.Net.NetworkCredential(settings.SMTP.Username, settings.SMTP.Password)
            })
            {
                // Any failure, including a malformed From or To address rejected by the
                // MailMessage constructor, is returned as a failure result carrying the exception
                // message instead of being thrown to the caller.
                try
                {
                    log.Debug($"Sending email to {To}...");
                    var m = new MailMessage(settings.SMTP.EmailFrom, To, Subject, Message)
                    {
                        IsBodyHtml = false,
                        Priority = Priority
                    };
                    await smtp.SendMailAsync(m);
                    log.Debug($"Done.");
                    return ActionResult.Success;
                }
                catch (Exception ex)
                {
                    // The full exception, stack trace included, goes only to the debug log.
                    log.Debug($"Unable to send email: {ex}");
                    return ActionResult.FailureReason(ex.Message);
                }
            }
        }


        public override IEnumerable<SettingStore> SettingStores
        {
            get
            {
                yield return settings;
            }
        }
    }
}
