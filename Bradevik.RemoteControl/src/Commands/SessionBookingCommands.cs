/*
 * Commands for sessions and bike bookings. They list sessions, optionally for one date, and list a
 * session's bookings and bikes. They create, move and delete bookings, confirm a phone number and
 * then the booking, and list location belts. The create, delete, update and confirm-booking
 * commands return a bool.
 */
using System;
using System.Collections.Generic;
using Bradevik.RemoteControl.Infrastructure;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl.Commands
{
    public class GetSessionsCommand : BaseDataCommand<List<SessionRemoteModel>>
    {

    }

    public class GetSessionsDetailsCommand : BaseDataCommand<List<SessionRemoteModel>>
    {
        public DateTime? Date { get; set; }
    }

    public class GetSesionBookingsCommand : BaseDataCommand<List<BookingDetailsRemoteModel>>
    {
        public int SessionId { get; set; }
    }

    public class GetSessionBikesCommand : BaseDataCommand<List<BikeRemoteModel>>
    {
        /// <summary>
        /// SessionId is nullable here and in the booking commands, but GetSesionBookingsCommand
        /// requires it as a plain int.
        /// </summary>
        public int? SessionId { get; set; }
    }

    public class CreateBookingCommand : BaseDataCommand<bool>
    {
        public int? SessionId { get; set; }
        public int BikeId { get; set; }
    }

    /// <summary>
    /// A booking is found either by session and bike, as here, or by its own id, as in
    /// DeleteBookingByIdCommand.
    /// </summary>
    public class DeleteBookingCommand : BaseDataCommand<bool>
    {
        public int? SessionId { get; set; }
        public int BikeId { get; set; }
    }

    public class DeleteBookingByIdCommand : BaseDataCommand<bool>
    {
        public int BookingId { get; set; }
    }

    public class UpdateBokingCommand : BaseDataCommand<bool>
    {
        public int? SessionId { get; set; }
        /// <summary>
        /// A move is given as the old and new bike ids under one SessionId.
        /// </summary>
        public int OldBikeId { get; set; }
        public int NewbikeId { get; set; }
    }

    public class ConfirmPhoneCommand : BaseDataCommand<ConfirmPhoneRemoteModel>
    {
        public string PhoneNumber { get; set; }
        public int? SessionId { get; set; }
        public int BikeId { get; set; }
    }

    public class ConfirmBookingCommand : BaseDataCommand<bool>
    {
        public int? SessionId { get; set; }
        public UserRemoteModel User { get; set; }
    }

    public class GetLocationBeltsCommand : BaseDataCommand<List<LocationBeltRemoteModel>>
    {
    }
}
