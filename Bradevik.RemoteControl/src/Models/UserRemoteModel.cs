namespace Bradevik.RemoteControl.Models
{
    /// <summary>
    /// The rider a booking is confirmed for, on the bike and with the belt picked for them.
    /// </summary>
    public class UserRemoteModel
    {
        public int BradevikId { get; set; }
        public string NickName { get; set; }
        public string PhoneNumber { get; set; }
        public int BikeId { get; set; }
        public string HrmBeltId { get; set; }
    }

    /// <summary>
    /// Answer to a phone number: its status as text and the rider found for it.
    /// </summary>
    public class ConfirmPhoneRemoteModel
    {
        public string Status { get; set; }
        public UserRemoteModel User { get; set; }
    }

    /// <summary>
    /// POST body of ConfirmBooking, carried over into ConfirmBookingCommand.
    /// </summary>
    public class ConfirmBookingRemoteModel
    {
        public int? SessionId { get; set; }
        public UserRemoteModel User { get; set; }
    }
}
