/*
 * Tests the plugin against a local netDumbster SMTP server. xUnit builds a new instance for each
 * test, so every test gets its own server, settings folder and plugin. The constructor points the
 * settings at the server and runs Init, and Dispose stops the server. The tests check what Init
 * hands over, delivery of a direct send, the test message to the session address, and the reason
 * given when no server answers.
 */
using ModuleShared;
using netDumbster.smtp;
using System;
using System.IO;
using System.Net.Mail;
using System.Threading.Tasks;
using Xunit;

namespace EmailSenderPlugin.Tests
{
    public class PluginTests : IDisposable
    {
        private readonly SimpleSmtpServer server = SimpleSmtpServer.Start();
        private readonly FeatureManager features = new FeatureManager();
        private readonly PluginMain plugin;
        private readonly WebMethodsBase api;

        public PluginTests()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            // The name must be MailSettings.json because the serializer loads the type name plus
            // ".json". The triple-dollar raw string keeps single and double braces as literal
            // JSON, so only the triple-braced port is interpolated.
            File.WriteAllText(Path.Combine(folder, "MailSettings.json"), $$$"""{"SMTP":{"Host":"127.0.0.1","Port":{{{server.Configuration.Port}}},"EmailFrom":"amp@example.org"}}""");
            this.plugin = new PluginMain(new JsonConfigSerializer(folder), new ConsoleLogger(), features);
            plugin.Init(out api);
        }

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public void LoadHandsOverApiFeatureAndSettings()
        {
            Assert.IsType<WebMethods>(api);
            // Init must register the plugin instance itself as the IEmailSender feature.
            Assert.Same(plugin, features.GetFeature<IEmailSender>());
            // Exactly one setting store is expected, and it must be the MailSettings loaded from
            // the file.
            var settings = Assert.IsType<MailSettings>(Assert.Single(plugin.SettingStores));
            Assert.Equal(server.Configuration.Port, settings.SMTP.Port);
        }

        [Fact]
        public async Task SendMailDeliversTheMessage()
        {
            var result = await features.GetFeature<IEmailSender>().SendMail("user@example.org", "Subject", "Body", MailPriority.High);
            Assert.True(result.Succeeded);
            var mail = Assert.Single(server.ReceivedEmail);
            Assert.Equal("amp@example.org", mail.FromAddress.Address);
            Assert.Equal("user@example.org", Assert.Single(mail.ToAddresses).Address);
            Assert.Equal("Subject", mail.Subject);
            // Trim tolerates whitespace such as line endings added around the body in transfer.
            Assert.Equal("Body", mail.MessageParts[0].BodyData.Trim());
            // System.Net.Mail writes MailPriority.High as the priority value "urgent", which the
            // server reports.
            Assert.Equal("urgent", mail.Priority);
        }

        [Fact]
        public async Task TestMessageGoesToTheSessionEmailOrIsRefused()
        {
            var web = (WebMethods)api;
            // AMPSession.Current is static state, so each case sets it just before its call.
            AMPSession.Current = new AMPSession { Email = "" };
            var refused = await web.TestSMTPSettings();
            Assert.False(refused.Succeeded);
            Assert.Contains("email address", refused.Reason);
            Assert.Empty(server.ReceivedEmail);

            AMPSession.Current = new AMPSession { Email = "me@example.org" };
            Assert.True((await web.TestSMTPSettings()).Succeeded);
            var mail = Assert.Single(server.ReceivedEmail);
            Assert.Equal("AMP Test Message", mail.Subject);
            Assert.Equal("me@example.org", Assert.Single(mail.ToAddresses).Address);
        }

        [Fact]
        public async Task UnreachableServerGivesAReason()
        {
            // With the server stopped, nothing listens on the port, so the send must fail and
            // return a non-empty reason.
            server.Stop();
            var result = await plugin.SendMail("user@example.org", "Subject", "Body");
            Assert.False(result.Succeeded);
            Assert.NotEmpty(result.Reason);
        }
    }
}
