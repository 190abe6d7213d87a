namespace Bradevik.RemoteControl.Models
{
    /// <summary>
    /// One class session. Id is the session id the booking commands carry; its times are text.
    /// </summary>
    public class SessionRemoteModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }

    /// <summary>
    /// One booking of a session. Id is the booking id DeleteBookingByIdCommand takes.
    /// </summary>
    public class BookingDetailsRemoteModel
    {
        public int Id { get; set; }
        public int BikeId { get; set; }
        public string NickName { get; set; }
        public string PhoneNumber { get; set; }
    }

    /// <summary>
    /// One bike of a session; its booking state is text.
    /// </summary>
    public class BikeRemoteModel
    {
        public int Id { get; set; }
        public string State { get; set; }
    }

    public class LocationBeltRemoteModel
    {
        public string HrmBeltId { get; set; }
        public string Name { get; set; }
    }
}
