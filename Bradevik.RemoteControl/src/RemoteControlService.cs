/*
 * Each public method builds one command object from its arguments, hands it to
 * RemoteControlMediator and returns the result as it comes back, without looking at it. Calls that
 * return data use the Invoke or InvokeAsync overloads with two type arguments, whose
 * ExecutionDataResult carries the data; the others get a plain ExecutionResult. Connect and
 * Disconnect also add and remove tokens in the static Tokens list. All instances and concurrent
 * calls share that list, and the code here touches it only under a lock on it. Session ids and
 * dates that arrive as text go through ToId and ToDate first, and the two image calls reduce their
 * result to the bare stream.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Bradevik.RemoteControl.Commands;
using Bradevik.RemoteControl.Infrastructure;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl
{
    /// <summary>
    /// Turns each web call into its command and hands it to the handlers the application registered
    /// through RemoteControlMediator. Every operation but Connect needs a token that Connect issued.
    /// </summary>
    [TokenAuthentication(AllowedOperations = new[] { nameof(IRemoteControlService.Connect) })]
    public class RemoteControlService : IRemoteControlService
    {
        /// <summary>
        /// Tokens issued by Connect and not yet given back by Disconnect.
        /// </summary>
        public static List<string> Tokens { get; } = new List<string>();

        //Common

        public string Connect()
        {
            // ConnectCommand runs before the token is made, and its result is ignored: a token is
            // issued whatever the handler reports, and only an exception thrown by Invoke stops
            // one from being added.
            RemoteControlMediator.Invoke(new ConnectCommand());
            // The "N" format gives 32 hex digits with no hyphens or braces.
            var token = Guid.NewGuid().ToString("N");
            // List<T> is not safe for concurrent writers, and Connect can run on several request
            // threads at once, so every change to Tokens goes through this lock.
            lock (Tokens)
            {
                Tokens.Add(token);
            }
            return token;
        }

        public ExecutionResult Disconnect(string token)
        {
            // List.Remove returns false and changes nothing for a token that is not in the list,
            // so a stale or repeated token still reaches DisconectCommand below.
            lock (Tokens)
            {
                Tokens.Remove(token);
            }
            // The token is removed before the command runs, so it is gone from Tokens even if the
            // command fails or throws.
            return RemoteControlMediator.Invoke(new DisconectCommand());
        }

        //IntensityProfile

        public ExecutionResult IPClick(IntensityProfileButton button) =>
            RemoteControlMediator.Invoke(new IntensityProfileButtonClickCommand { Button = button });

        // The volume is passed on as given, with no range check here.
        public ExecutionResult IPSetVolume(int volume) =>
            RemoteControlMediator.Invoke(new IntensityProfileSetVolumeCommand { Volume = volume });

        public ExecutionResult IPCloseScriptPopup() =>
            RemoteControlMediator.Invoke(new IntensityProfileCloseScriptPopupCommand());

        //Competition

        public ExecutionResult COClick(CompetitionButton button) =>
            RemoteControlMediator.Invoke(new CompetitionButtonClickCommand { Button = button });

        public ExecutionResult COSetVolume(int volume) =>
            RemoteControlMediator.Invoke(new CompetitionSetVolumeCommand { Volume = volume });

        // The single int argument becomes the command's FTP value.
        public ExecutionResult COSetHCPMode(int ftp) =>
            RemoteControlMediator.Invoke(new CompetitionSetHCPModeCommand { FTP = ftp });

        // The Invoke overload with two type arguments is the synchronous way to get data back, as
        // GetCurrentState and GetExternalScreens also use it.
        public ExecutionDataResult<TeamsRemoteModel> COGetTeams() =>
            RemoteControlMediator.Invoke<CompetitionGetTeamsCommand, TeamsRemoteModel>(new CompetitionGetTeamsCommand());

        public ExecutionResult COSetTeams(TeamsRemoteModel teams) =>
            RemoteControlMediator.Invoke(new CompetitionSetTeamsCommand { Teams = teams });

        // Gauges

        public ExecutionResult SetGauge(GaugeType gauge) =>
            RemoteControlMediator.Invoke(new SetGaugeCommand { Gauge = gauge });

        // Music, Video, Route

        public Task<ExecutionDataResult<List<string>>> GetInstructors() =>
            RemoteControlMediator.InvokeAsync<GetInstructorsCommand, List<string>>(new GetInstructorsCommand());

        // These methods return the mediator's Task without awaiting it, so an exception that
        // InvokeAsync throws before it returns a Task reaches the caller directly instead of
        // through the Task.
        public Task<ExecutionDataResult<List<MusicRemoteModel>>> GetMusic(string instructor) =>
            RemoteControlMediator.InvokeAsync<GetMusicCommand, List<MusicRemoteModel>>(new GetMusicCommand { Instructor = instructor });

        public Task<ExecutionDataResult<List<VideoRemoteModel>>> GetVideos(string instructor) =>
            RemoteControlMediator.InvokeAsync<GetVideosCommand, List<VideoRemoteModel>>(new GetVideosCommand { Instructor = instructor });

        public Task<ExecutionDataResult<List<RouteRemoteModel>>> GetRoutes(string instructor) =>
            RemoteControlMediator.InvokeAsync<GetRoutesCommand, List<RouteRemoteModel>>(new GetRoutesCommand { Instructor = instructor });

        // Action

        public ExecutionResult SelectMusic(string instructor, string musicName) =>
            RemoteControlMediator.Invoke(new SelectMusicCommand { Instructor = instructor, MusicName = musicName });

        // The instructor and name pair picks the item, in the same way as SelectMusic and
        // SelectRoute.
        public ExecutionResult SelectVideo(string instructor, string videoName) =>
            RemoteControlMediator.Invoke(new SelectVideoCommand { Instructor = instructor, VideoName = videoName });

        public ExecutionResult SelectRoute(string instructor, string routeName) =>
            RemoteControlMediator.Invoke(new SelectRouteCommand { Instructor = instructor, RouteName = routeName });

        // The stop and show/hide calls carry no data; only the command type says what to do.
        public ExecutionResult StopMusic() => RemoteControlMediator.Invoke(new StopMusicCommand());

        public ExecutionResult ShowBookedUsers() => RemoteControlMediator.Invoke(new ShowBookedUsersCommand());

        public ExecutionResult HideBookedUsers() => RemoteControlMediator.Invoke(new HideBookedUsersCommand());

        public ExecutionResult StopVideo() => RemoteControlMediator.Invoke(new StopVideoCommand());

        public ExecutionResult StopRoute() => RemoteControlMediator.Invoke(new StopRouteCommand());

        // Update

        public ExecutionDataResult<string> UpdateMusic() =>
            RemoteControlMediator.Invoke<UpdateMusicCommand, string>(new UpdateMusicCommand());

        // UpdateMusic above is synchronous, while the video, route and "all" updates run through
        // InvokeAsync; every one of them returns a string as its data.
        public Task<ExecutionDataResult<string>> UpdateVideos() =>
            RemoteControlMediator.InvokeAsync<UpdateVideosCommand, string>(new UpdateVideosCommand());

        public Task<ExecutionDataResult<string>> UpdateRoutes() =>
            RemoteControlMediator.InvokeAsync<UpdateRoutesCommand, string>(new UpdateRoutesCommand());

        public Task<ExecutionDataResult<string>> UpdateAll() =>
            RemoteControlMediator.InvokeAsync<UpdateAllCommand, string>(new UpdateAllCommand());

        // The non-generic InvokeAsync gives a Task<ExecutionResult> with no data, as do the
        // schedule and hide/show setters.
        public Task<ExecutionResult> SetFavorite(string instructor, string name, FavoriteType type) =>
            RemoteControlMediator.InvokeAsync(new SetFavoriteCommand { Instructor = instructor, Name = name, Type = type });

        /// <summary>
        /// The image streams go out as raw bytes, so only the data of the result is returned.
        /// </summary>
        public async Task<Stream> GetVideoImage(string key) =>
            (await RemoteControlMediator.InvokeAsync<GetVideoImageCommand, Stream>(new GetVideoImageCommand { Key = key }))?.Data;

        // The null-conditional returns a null stream when the awaited result is itself null; any
        // status in the result is dropped either way.
        public async Task<Stream> GetRouteImage(string key) =>
            (await RemoteControlMediator.InvokeAsync<GetRouteImageCommand, Stream>(new GetRouteImageCommand { Key = key }))?.Data;

        public ExecutionDataResult<CurrentStateRemoteModel> GetCurrentState() =>
            RemoteControlMediator.Invoke<GetCurrentStateCommand, CurrentStateRemoteModel>(new GetCurrentStateCommand());

        public ExecutionResult AutoEndPopupYesClicked() => RemoteControlMediator.Invoke(new AutoEndYesClickedCommand());

        public ExecutionResult VideoFailPopupClicked() => RemoteControlMediator.Invoke(new VideoFailPopupClickCommand());

        // Settings

        public Task<ExecutionDataResult<SettingsRemoteModel>> GetSettings() =>
            RemoteControlMediator.InvokeAsync<GetSettingsCommand, SettingsRemoteModel>(new GetSettingsCommand());

        // The settings object goes into the command as received.
        public ExecutionResult SetSettings(SettingsRemoteModel settings) =>
            RemoteControlMediator.Invoke(new SetSettingsCommand { Settings = settings });

        public ExecutionResult ReleaseBikes() => RemoteControlMediator.Invoke(new ReleaseBikesCommand());

        public Task<ExecutionDataResult<List<HideShowRemoteUserModel>>> GetHideShowUsers() =>
            RemoteControlMediator.InvokeAsync<GetHideShowUsersCommand, List<HideShowRemoteUserModel>>(new GetHideShowUsersCommand());

        // SetHideShowUser changes one user, while SetHideShowUsers below switches the whole
        // feature with a single flag.
        public Task<ExecutionResult> SetHideShowUser(HideShowRemoteUserModel user) =>
            RemoteControlMediator.InvokeAsync(new SetHideShowUserCommand { User = user });

        public Task<ExecutionResult> SetHideShowUsers(bool isActive) =>
            RemoteControlMediator.InvokeAsync(new SetHideShowUsersCommand { IsActive = isActive });

        // Schedules

        public Task<ExecutionDataResult<List<ScheduleRemoteModel>>> GetSchedules() =>
            RemoteControlMediator.InvokeAsync<GetSchedulesCommand, List<ScheduleRemoteModel>>(new GetSchedulesCommand());

        public Task<ExecutionResult> CreateSchedule(ScheduleRemoteModel schedule) =>
            RemoteControlMediator.InvokeAsync(new CreateScheduleCommand { Schedule = schedule });

        public Task<ExecutionResult> UpdateSchedule(ScheduleRemoteModel schedule) =>
            RemoteControlMediator.InvokeAsync(new UpdateScheduleCommand { Schedule = schedule });

        // Schedules are keyed by Guid, while sessions and bookings use int ids.
        public Task<ExecutionResult> DeleteSchedule(Guid id) =>
            RemoteControlMediator.InvokeAsync(new DeleteScheduleCommand { Id = id });

        // Sessions

        public Task<ExecutionDataResult<List<SessionRemoteModel>>> GetSessions() =>
            RemoteControlMediator.InvokeAsync<GetSessionsCommand, List<SessionRemoteModel>>(new GetSessionsCommand());

        // An empty date gives a command with a null Date; unparsable text makes ToDate throw
        // before any command exists.
        public Task<ExecutionDataResult<List<SessionRemoteModel>>> GetSessionsDetails(string date) =>
            RemoteControlMediator.InvokeAsync<GetSessionsDetailsCommand, List<SessionRemoteModel>>(new GetSessionsDetailsCommand { Date = ToDate(date) });

        // This call takes the session id as an int, unlike the booking calls below, which take it
        // as text and parse it with ToId.
        public Task<ExecutionDataResult<List<BookingDetailsRemoteModel>>> GetSessionBookings(int sessionId) =>
            RemoteControlMediator.InvokeAsync<GetSesionBookingsCommand, List<BookingDetailsRemoteModel>>(new GetSesionBookingsCommand { SessionId = sessionId });

        // Booking

        public Task<ExecutionDataResult<List<BikeRemoteModel>>> GetSessionBikes(string sessionId) =>
            RemoteControlMediator.InvokeAsync<GetSessionBikesCommand, List<BikeRemoteModel>>(new GetSessionBikesCommand { SessionId = ToId(sessionId) });

        // With sessionId "42" the command gets 42; with "" or null it gets no session id at all.
        public Task<ExecutionDataResult<bool>> CreateBooking(string sessionId, int bikeId) =>
            RemoteControlMediator.InvokeAsync<CreateBookingCommand, bool>(new CreateBookingCommand { SessionId = ToId(sessionId), BikeId = bikeId });

        public Task<ExecutionDataResult<bool>> RemoveBooking(string sessionId, int bikeId) =>
            RemoteControlMediator.InvokeAsync<DeleteBookingCommand, bool>(new DeleteBookingCommand { SessionId = ToId(sessionId), BikeId = bikeId });

        // This deletes by the booking's own id, as BookingDetailsRemoteModel.Id gives it, so no
        // session or bike is needed.
        public Task<ExecutionDataResult<bool>> RemoveBookingById(int bookingId) =>
            RemoteControlMediator.InvokeAsync<DeleteBookingByIdCommand, bool>(new DeleteBookingByIdCommand { BookingId = bookingId });

        // The old bike id names the booking to change and the new one its target; the new id goes
        // into the NewbikeId property.
        public Task<ExecutionDataResult<bool>> UpdateBooking(string sessionId, int oldBikeId, int newBikeId) =>
            RemoteControlMediator.InvokeAsync<UpdateBokingCommand, bool>(new UpdateBokingCommand { SessionId = ToId(sessionId), OldBikeId = oldBikeId, NewbikeId = newBikeId });

        public Task<ExecutionDataResult<ConfirmPhoneRemoteModel>> ConfirmPhone(string phoneNumber, string sessionId, int bikeId) =>
            RemoteControlMediator.InvokeAsync<ConfirmPhoneCommand, ConfirmPhoneRemoteModel>(new ConfirmPhoneCommand { PhoneNumber = phoneNumber, SessionId = ToId(sessionId), BikeId = bikeId });

        public ExecutionDataResult<List<LocationBeltRemoteModel>> GetLocationBelts() =>
            RemoteControlMediator.Invoke<GetLocationBeltsCommand, List<LocationBeltRemoteModel>>(new GetLocationBeltsCommand());

        // The body is dereferenced here, so a request with no body throws NullReferenceException;
        // SessionId is already int? and needs no parsing.
        public Task<ExecutionDataResult<bool>> ConfirmBooking(ConfirmBookingRemoteModel booking) =>
            RemoteControlMediator.InvokeAsync<ConfirmBookingCommand, bool>(new ConfirmBookingCommand { SessionId = booking.SessionId, User = booking.User });

        // ExternalScreen

        public ExecutionDataResult<List<int>> GetExternalScreens() =>
            RemoteControlMediator.Invoke<GetExternalScreensCommand, List<int>>(new GetExternalScreensCommand());

        // The id is one of the values GetExternalScreens returns.
        public ExecutionDataResult<ExternalCurrentStateRemoteModel> GetCurrentExternalState(int id) =>
            RemoteControlMediator.Invoke<GetCurrentExternalStateCommand, ExternalCurrentStateRemoteModel>(new GetCurrentExternalStateCommand { Id = id });

        /// <summary>
        /// The query string carries a session id or a date as text; an empty one means none.
        /// </summary>
        private static int? ToId(string sessionId) =>
            string.IsNullOrEmpty(sessionId) ? (int?)null : int.Parse(sessionId, CultureInfo.InvariantCulture);

        // Parsing with the invariant culture keeps the result independent of the server's culture,
        // so slash-separated dates read month first. Text that is not a date throws
        // FormatException. Likewise, in ToId, text that is not a number throws FormatException and
        // a number beyond int range throws OverflowException.
        private static DateTime? ToDate(string date) =>
            string.IsNullOrEmpty(date) ? (DateTime?)null : DateTime.Parse(date, CultureInfo.InvariantCulture);
    }
}
