/*
 * Read-only list of parsed commands, assembled by a nested builder that numbers commands in the
 * order they are added.
 */
namespace DRAVOLIA.ControlSystem.Core.Cnc
{
    using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
    using DRAVOLIA.Util;
    using System;
    using System.Collections.Generic;

    public sealed class CncProgramDefinition
    {
        public IReadOnlyList<CommandBase> Commands { get; }

        private CncProgramDefinition(IReadOnlyList<CommandBase> commands)
        {
            Commands = commands;
        }

        public void PrintAllCommands()
        {
            Commands.ForEach(Console.WriteLine);
        }

        public class Builder
        {
            protected readonly List<CommandBase> commands = new List<CommandBase>();

            /// <summary>
            /// Ids start at 0 and rise by one per added command, independent of the block number N
            /// read from the program text.
            /// </summary>
            private uint currCommandId = 0;

            public void AddCommand(CommandBase command)
            {
                command.Id = currCommandId++;
                commands.Add(command);
            }

            public CncProgramDefinition Build()
            {
                // AsReadOnly wraps the builder's list without copying it, so commands added to the
                // same builder later also appear in this definition.
                return new CncProgramDefinition(commands.AsReadOnly());
            }
        }

        /// <summary>
        /// Builds a new definition with no commands on each access.
        /// </summary>
        public static CncProgramDefinition Empty
            => new Builder().Build();
    }
}
