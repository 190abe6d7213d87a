/*
 * Drives RemoteControlService, the web-facing side of the remote control, against handlers
 * registered through RemoteControlMediator. Connect issues tokens kept in the static Tokens
 * collection, and Disconnect removes them. Operations take string or model parameters, build the
 * matching command and return the handler's result. The last test hosts the service with WCF's
 * WebServiceHost on a loopback port, calls it over HTTP and checks the JSON it writes; Dispose
 * unregisters the test's handlers from the default Messenger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Web;
using System.Threading.Tasks;
using Bradevik.RemoteControl;
using Bradevik.RemoteControl.Commands;
using Bradevik.RemoteControl.Models;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace DRAVOLIA.Tests.Bradevik
{
    [Collection("Bradevik")]
    public class RemoteControlServiceTests : IDisposable
    {
        private readonly object recipient = new object();

        public void Dispose() => Messenger.Default.Unregister(recipient);

        [Fact]
        public void ConnectIssuesATokenThatDisconnectRemoves()
        {
            var connects = 0;
            // Each Connect call is expected to send a ConnectCommand, and the counter shows that
            // both calls reached the handler.
            RemoteControlMediator.Register<ConnectCommand>(recipient, c => connects++);
            var service = new RemoteControlService();

            var token = service.Connect();
            var other = service.Connect();
            service.Disconnect(token);

            Assert.Equal(2, connects);
            Assert.NotEqual(token, other);
            // Tokens is static, so tokens from other tests may remain in it; only the membership
            // of these two is checked.
            Assert.DoesNotContain(token, RemoteControlService.Tokens);
            Assert.Contains(other, RemoteControlService.Tokens);
        }

        [Fact]
        public async Task OperationsConvertTheirParametersIntoTheCommand()
        {
            var sessionIds = new List<int?>();
            DateTime? date = DateTime.MinValue;
            // The initial values differ from what the handlers store, so each assertion proves
            // that its handler ran.
            ConfirmBookingCommand booking = null;
            var image = new MemoryStream();
            RemoteControlMediator.RegisterAsync<GetSessionBikesCommand, List<BikeRemoteModel>>(recipient, c =>
            {
                sessionIds.Add(c.SessionId);
                return Task.FromResult(new List<BikeRemoteModel> { new BikeRemoteModel { Id = 4 } });
            });
            RemoteControlMediator.RegisterAsync<GetSessionsDetailsCommand, List<SessionRemoteModel>>(recipient, c =>
            {
                date = c.Date;
                return Task.FromResult(new List<SessionRemoteModel>());
            });
            RemoteControlMediator.RegisterAsync<ConfirmBookingCommand, bool>(recipient, c =>
            {
                booking = c;
                return Task.FromResult(true);
            });
            // The stream is returned only for the key "intro", so Assert.Same proves the key
            // reached the command unchanged.
            RemoteControlMediator.RegisterAsync<GetVideoImageCommand, Stream>(recipient, c => Task.FromResult<Stream>(c.Key == "intro" ? image : null));
            var service = new RemoteControlService();
            var user = new UserRemoteModel { NickName = "rider", BikeId = 3 };

            var bikes = await service.GetSessionBikes("12");
            // An empty id becomes a null SessionId rather than an error, as the second entry of
            // sessionIds shows.
            await service.GetSessionBikes("");
            await service.GetSessionsDetails("2024-03-05");
            // The model's SessionId and User are carried onto the command; Assert.Same on User
            // shows the same object arrives, not a copy.
            var confirmed = await service.ConfirmBooking(new ConfirmBookingRemoteModel { SessionId = 5, User = user });

            Assert.Equal(new int?[] { 12, null }, sessionIds);
            Assert.Equal(4, bikes.Data.Single().Id);
            Assert.Equal(new DateTime(2024, 3, 5), date);
            Assert.True(confirmed.Data);
            Assert.Equal(5, booking.SessionId);
            Assert.Same(user, booking.User);
            Assert.Same(image, await service.GetVideoImage("intro"));
        }

        [Fact]
        public void SynchronousOperationAnswersOverHttp()
        {
            var ids = new List<int>();
            RemoteControlMediator.Register<GetCurrentExternalStateCommand, ExternalCurrentStateRemoteModel>(recipient, c =>
            {
                ids.Add(c.Id);
                return new ExternalCurrentStateRemoteModel { Config = new ExternalScreenConfigurationModel { IntensityProfileScreenPosition = "Left" } };
            });
            // Binding to port 0 lets the operating system pick a free port. The listener is
            // stopped at once so the service host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            // WebServiceHost creates service instances itself from the type, so the handler
            // registered above is reached only through the mediator's shared Messenger.
            var host = new WebServiceHost(typeof(RemoteControlService), new Uri(address));
            host.Open();
            try
            {
                using (var web = new WebClient())
                {
                    // The token comes back as a JSON string, so its surrounding quotes are trimmed
                    // before it goes into the next query.
                    var token = web.DownloadString(address + "Connect").Trim('"');
                    var json = web.DownloadString(address + "GetCurrentExternalState?id=7&token=" + token);

                    Assert.Contains(token, RemoteControlService.Tokens);
                    Assert.Equal(new[] { 7 }, ids);
                    // Status is written into the JSON as a number, not as a name.
                    Assert.Contains("\"Status\":0", json);
                    Assert.Contains("\"IntensityProfileScreenPosition\":\"Left\"", json);
                }
            }
            finally
            {
                // Closing the host in finally frees the port even when an assertion fails.
                host.Close();
            }
        }
    }
}
