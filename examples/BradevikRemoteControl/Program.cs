/*
 * Runs a self-contained round trip of the remote-control service. It registers handlers with
 * RemoteControlMediator, hosts RemoteControlService in a WebServiceHost on a local port, and then
 * acts as its own client through WebClient. The token from Connect is passed in the query string
 * of every later request.
 */
using System;
using System.Net;
using System.ServiceModel.Web;
using Bradevik.RemoteControl.Commands;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl.Example
{
    /// <summary>
    /// Plays the application: registers a few handlers, hosts the remote-control service on
    /// 127.0.0.1 at the port given on the command line, and calls it over HTTP as a remote app would.
    /// </summary>
    public static class Program
    {
        // The Messenger holds recipients weakly, so the handlers' recipient is kept here.
        private static readonly object Handlers = new object();

        public static int Main(string[] args)
        {
            // The only argument is the port; any other count prints the usage and exits with code
            // 2.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Bradevik.RemoteControl.Example.exe PORT");
                return 2;
            }

            var volume = 50;
            RemoteControlMediator.Register<ConnectCommand>(Handlers, c => Console.WriteLine("handler: a remote app connected"));
            RemoteControlMediator.Register<DisconectCommand>(Handlers, c => Console.WriteLine("handler: a remote app disconnected"));
            // This handler and the GetCurrentState handler close over the same local, so a volume
            // stored here (80 below) replaces the initial 50 in later state replies.
            RemoteControlMediator.Register<IntensityProfileSetVolumeCommand>(Handlers, c => volume = c.Volume);
            RemoteControlMediator.Register<GetCurrentStateCommand, CurrentStateRemoteModel>(Handlers, c => new CurrentStateRemoteModel
            {
                IntensityProfileState = new IntensityProfileStateRemoteModel { StartButtonMode = "Play", Volume = volume },
            });

            var address = "http://127.0.0.1:" + int.Parse(args[0]) + "/";
            var host = new WebServiceHost(typeof(RemoteControlService), new Uri(address));
            host.Open();
            Console.WriteLine("serving " + address);
            try
            {
                using (var web = new WebClient())
                {
                    // The reply arrives wrapped in double quotes, and Trim removes them, leaving
                    // the bare token for the query strings below.
                    var token = web.DownloadString(address + "Connect").Trim('"');
                    Console.WriteLine("Connect -> " + token);
                    Call(web, address + "IPSetVolume?volume=80&token=" + token);
                    Call(web, address + "GetCurrentState?token=" + token);
                    Call(web, address + "Disconnect?token=" + token);
                }
            }
            finally
            {
                // Closed in finally, so a failed request still shuts the host down before the
                // exception leaves Main.
                host.Close();
            }
            return 0;
        }

        private static void Call(WebClient web, string url)
        {
            // Prints only the text after the last slash, such as GetCurrentState?token=…, followed
            // by the raw response body.
            Console.WriteLine(url.Substring(url.LastIndexOf('/') + 1) + " -> " + web.DownloadString(url));
        }
    }
}
