/*
 * Exposes a JSON web method that sends a fixed test message through the plugin's SendMail to the
 * email address of the current session's user.
 */
using ModuleShared;
using System;
using System.Net.Mail;
using System.Threading.Tasks;

namespace EmailSenderPlugin
{
    public class WebMethods : WebMethodsBase
    {
        private readonly PluginMain plugin;

        public WebMethods(PluginMain plugin)
        {
            this.plugin = plugin;
        }

        [JSONMethod]
        public async Task<ActionResult> TestSMTPSettings()
        {
            // The address is read from the current session, so an email set after login is not
            // seen until the user logs in again.
            if (string.IsNullOrWhiteSpace(AMPSession.Current.Email))
            {
                return ActionResult.FailureReason("You need to set your profiles email address in order to receive a test message. If you have just set it then you will need to log out and back in again.");
            }

            return await plugin.SendMail(AMPSession.Current.Email, "AMP Test Message", "This is a test message.", MailPriority.Normal);
        }
    }
}
