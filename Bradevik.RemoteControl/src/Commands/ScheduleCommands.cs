/*
 * Schedule commands: list all schedules, create or update one by sending a full
 * ScheduleRemoteModel, and delete one by its Guid, the same type as ScheduleRemoteModel.Id.
 */
using System;
using System.Collections.Generic;
using Bradevik.RemoteControl.Infrastructure;
using Bradevik.RemoteControl.Models;

namespace Bradevik.RemoteControl.Commands
{
    public class GetSchedulesCommand : BaseDataCommand<List<ScheduleRemoteModel>>
    {

    }

    public class CreateScheduleCommand : BaseCommand
    {
        public ScheduleRemoteModel Schedule { get; set; }
    }

    public class UpdateScheduleCommand : BaseCommand
    {
        public ScheduleRemoteModel Schedule { get; set; }
    }

    public class DeleteScheduleCommand : BaseCommand
    {
        public Guid Id { get; set; }
    }
}
