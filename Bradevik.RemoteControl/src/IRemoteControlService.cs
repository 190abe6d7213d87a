/*
 * Declares the WCF contract a remote client uses to drive the host application over HTTP. Every
 * operation has an explicit verb: six POST operations carry a JSON model body, and all the others
 * use GET. Commands return ExecutionResult, and queries wrap their payload in
 * ExecutionDataResult<T>. Many operations are Task-based, so the implementation can await work
 * while the client still receives only the wrapped result. Operations are grouped into two
 * button-driven modes, gauges, media lists and selection, library updates, settings, schedules,
 * sessions, bookings and external screens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Helpers;
using Bradevik.RemoteControl.Infrastructure;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl
{
    /// <summary>
    /// The attributes alone define the wire contract; WCF derives default request paths and message
    /// names from operation and parameter names, so renaming one changes what clients must call.
    /// </summary>
    [ServiceContract]
    public interface IRemoteControlService
    {
        //Common

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string Connect();

        /// <summary>
        /// Connect returns a bare string rather than an ExecutionResult, and Disconnect is the only
        /// operation taking a token string.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult Disconnect(string token);

        //IntensityProfile

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult IPClick(IntensityProfileButton button);

        /// <summary>
        /// The contract places no bound on volume, so any int is accepted at this layer.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult IPSetVolume(int volume);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult IPCloseScriptPopup();

        //Competition

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult COClick(CompetitionButton button);

        /// <summary>
        /// As with IPSetVolume, volume is unbounded here.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult COSetVolume(int volume);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult COSetHCPMode(int ftp);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionDataResult<TeamsRemoteModel> COGetTeams();

        /// <summary>
        /// COGetTeams and COSetTeams exchange the same TeamsRemoteModel, so a client can read it,
        /// edit it and send it back; with the default bare body style, the JSON body is the model
        /// itself.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult COSetTeams(TeamsRemoteModel teams);

        // Gauges

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult SetGauge(GaugeType gauge);

        // Music

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<List<string>>> GetInstructors();

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<List<MusicRemoteModel>>> GetMusic(string instructor);

        // Video

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<List<VideoRemoteModel>>> GetVideos(string instructor);

        // Route

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<List<RouteRemoteModel>>> GetRoutes(string instructor);

        // Action

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult SelectMusic(string instructor, string musicName);

        /// <summary>
        /// GetMusic, GetVideos and GetRoutes each take an instructor string, and each Select
        /// operation takes it again alongside the item name, so an item is named by the pair.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult SelectVideo(string instructor, string videoName);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult SelectRoute(string instructor, string routeName);

        /// <summary>
        /// Stop, show and hide commands take no arguments; the client gets back only an
        /// ExecutionResult.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult StopMusic();

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult ShowBookedUsers();

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult HideBookedUsers();

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult StopVideo();

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult StopRoute();

        // Update

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionDataResult<string> UpdateMusic();

        /// <summary>
        /// UpdateMusic runs synchronously while the video, route and combined updates are
        /// Task-based; all four report through ExecutionDataResult&lt;string&gt;.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<string>> UpdateVideos();

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<string>> UpdateRoutes();

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<string>> UpdateAll();

        /// <summary>
        /// FavoriteType chooses among Music, Video and Route, and instructor plus name pick the
        /// item within that kind.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionResult> SetFavorite(string instructor, string name, FavoriteType type);

        /// <summary>
        /// Returning Stream makes WCF write the bytes directly as the response body rather than
        /// serializing them, which is why no ResponseFormat is set on the two image operations.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET")]
        Task<Stream> GetVideoImage(string key);

        [OperationContract, WebInvoke(Method = "GET")]
        Task<Stream> GetRouteImage(string key);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionDataResult<CurrentStateRemoteModel> GetCurrentState();

        /// <summary>
        /// Unlike most operations, the two popup acknowledgements set no ResponseFormat, so their
        /// ExecutionResult uses the endpoint's default format.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET")]
        ExecutionResult AutoEndPopupYesClicked();

        [OperationContract, WebInvoke(Method = "GET")]
        ExecutionResult VideoFailPopupClicked();

        // Settings

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<SettingsRemoteModel>> GetSettings();

        /// <summary>
        /// GetSettings is Task-based but SetSettings is synchronous; the POST body is the JSON
        /// SettingsRemoteModel.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult SetSettings(SettingsRemoteModel settings);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionResult ReleaseBikes();

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<List<HideShowRemoteUserModel>>> GetHideShowUsers();

        /// <summary>
        /// SetHideShowUser POSTs one user model, while SetHideShowUsers takes only a bool flag over
        /// GET.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionResult> SetHideShowUser(HideShowRemoteUserModel user);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionResult> SetHideShowUsers(bool isActive);

        // Schedules

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<List<ScheduleRemoteModel>>> GetSchedules();

        [OperationContract, WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionResult> CreateSchedule(ScheduleRemoteModel schedule);

        /// <summary>
        /// Create and update share ScheduleRemoteModel as the JSON body; delete takes only the Guid
        /// id.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionResult> UpdateSchedule(ScheduleRemoteModel schedule);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionResult> DeleteSchedule(Guid id);

        // Sessions
        
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<List<SessionRemoteModel>>> GetSessions();

        /// <summary>
        /// The contract leaves the date string's format undefined; parsing it is up to the
        /// implementation.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<List<SessionRemoteModel>>> GetSessionsDetails(string date);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<List<BookingDetailsRemoteModel>>> GetSessionBookings(int sessionId);

        // Booking

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<List<BikeRemoteModel>>> GetSessionBikes(string sessionId);

        /// <summary>
        /// In the booking operations sessionId is a string, unlike the int taken by
        /// GetSessionBookings.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<bool>> CreateBooking(string sessionId, int bikeId);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<bool>> RemoveBooking(string sessionId, int bikeId);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<bool>> RemoveBookingById(int bookingId);

        /// <summary>
        /// Both the old and the new bike id are passed, so the move is described entirely by the
        /// request.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<bool>> UpdateBooking(string sessionId, int oldBikeId, int newBikeId);

        /// <summary>
        /// Phone number, session and bike travel together, and the result comes back as a
        /// ConfirmPhoneRemoteModel.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<ConfirmPhoneRemoteModel>> ConfirmPhone(string phoneNumber, string sessionId,
            int bikeId);

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionDataResult<List<LocationBeltRemoteModel>> GetLocationBelts();

        /// <summary>
        /// The booking to confirm arrives as the JSON body, and the outcome is a bool inside
        /// ExecutionDataResult.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Task<ExecutionDataResult<bool>> ConfirmBooking(ConfirmBookingRemoteModel booking);

        // ExternalScreen

        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionDataResult<List<int>> GetExternalScreens();

        /// <summary>
        /// The id has the same int type as the entries GetExternalScreens returns.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        ExecutionDataResult<ExternalCurrentStateRemoteModel> GetCurrentExternalState(int id);
    }
}
