/*
 * Runs the plugin outside AMP from the command line. It builds the plugin with a serializer that
 * reads settings from the current folder, a console logger and a feature manager, then either
 * sends one mail or sends the SMTP test message, and prints the outcome.
 */
using ModuleShared;
using System;
using System.Threading.Tasks;

namespace EmailSenderPlugin.Example
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var features = new FeatureManager();
            var plugin = new PluginMain(new JsonConfigSerializer("."), new ConsoleLogger(), features);
            plugin.Init(out var api);
            ActionResult result;
            if (args.Length > 0 && args[0] == "send")
            {
                // The "send" mode takes the recipient, subject and body from args[1] to args[3],
                // so fewer than four arguments make the indexing throw.
                result = await features.GetFeature<IEmailSender>().SendMail(args[1], args[2], args[3]);
            }
            else
            {
                // The test message goes to the session's address. With no second argument that
                // address is empty, which the tests show is refused with a reason.
                AMPSession.Current = new AMPSession { Email = args.Length > 1 ? args[1] : "" };
                result = await ((WebMethods)api).TestSMTPSettings();
            }
            Console.WriteLine(result.Succeeded ? "Sent." : $"Not sent: {result.Reason}");
        }
    }
}
