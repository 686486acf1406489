/*
 * Defines the persisted mail configuration. MailSettings is the store PluginMain loads and yields,
 * and its single SMTP section holds the server, credential and sender fields that SendMail reads.
 */
using ModuleShared;
using System.ComponentModel;

namespace EmailSenderPlugin
{
    [DisplayName("Mail / SMTP")]
    public class MailSettings : SettingStore
    {
        public SMTPSettings SMTP = new SMTPSettings();        
    }

    [Description("External Services")]
    public class SMTPSettings : SettingSectionStore
    {
        [WebSetting("Use SSL for SMTP")]
        public bool UseSSL;

        [WebSetting("SMTP Server Address")]
        public string Host = "localhost";

        /// <summary>
        /// With UseSSL false by default, an unchanged configuration sends unencrypted SMTP to
        /// localhost port 25.
        /// </summary>
        [WebSetting("SMTP Server Port")]
        public int Port = 25;

        /// <summary>
        /// Leaving this blank makes SendMail connect without credentials.
        /// </summary>
        [WebSetting("SMTP Username", PlaceHolder = "Username")]
        public string Username = "";

        [WebSetting("SMTP Password", Help = "If you're using GMail - you will need to request an [application specific password](https://security.google.com/settings/security/apppasswords) to send emails via AMP.", DataType = "Password", PlaceHolder = "Password")]
        [StoreEncrypted()]
        public string Password;

        /// <summary>
        /// The inline action calls WebMethods.TestSMTPSettings, which sends a test message from
        /// this address.
        /// </summary>
        [WebSetting("Email 'From' address", "The address used for outgoing emails.", PlaceHolder = "noreply@yourdomain.com", DataType = "email")]
        [InlineAction(PluginName = "EmailSenderPlugin", Method = nameof(WebMethods.TestSMTPSettings), Title = "Send Test Message")]
        public string EmailFrom = "";
    }
}
