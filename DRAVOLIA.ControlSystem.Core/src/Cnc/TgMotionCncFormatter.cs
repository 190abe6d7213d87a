/*
 * Writes a program definition as text, one line per command. Each type in the command's type chain
 * may have a registered formatter. Each formatter that is found extends the string built by the
 * one before, and types without a formatter add nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Cnc.Commands;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Cnc {
	[Export(typeof(DRAVOLIA.ControlSystem.Core.Cnc.ICncFormatter))]
	public class TgMotionCncFormatter : DRAVOLIA.ControlSystem.Core.Cnc.ICncFormatter {
		private readonly IDictionary<Type, ICommandFormatter> formatters = new Dictionary<Type, ICommandFormatter>();

		[ImportingConstructor]
		public TgMotionCncFormatter() {
			// Formatters are keyed by the command type they handle; Dictionary.Add throws if two
			// formatters claim the same type.
			new ICommandFormatter[] {
				new BaseFormatter(),
				new MFormatter(),
				new MoveFormatter(),
				new LinearMoveFormatter(),
				new CircularMoveFormatter()
			}.ForEach(f => formatters.Add(f.SupportedType, f));
		}

		public void Format(CncProgramDefinition definition, TextWriter tw) {
			foreach (var cmd in definition.Commands) {
				ProcessCommand(cmd, tw);
			}
		}

		private void ProcessCommand(CommandBase command, TextWriter tw) {
			Type t = command.GetType();

			string outString = "";

			// BaseFormatter ignores the incoming string, so it has to run first. With the chain
			// taken base first, a linear cut move numbered 10 to (1, 2, 0) builds N10, then N10 X1
			// Y2 Z0, then N10 X1 Y2 Z0 G01.
			foreach (var type in t.GetTypeChain().Reverse().Skip(1)) {
				var formatter = formatters.Get(type);
				if (formatter == null) {
					continue;
				}

				outString = formatter.FormatCnc(command, outString);
			}

			tw.WriteLine(outString);
		}

		abstract class FormatterBase<T> : ICommandFormatter where T : CommandBase {
			protected abstract string FormatCncInternal(T cmd, string currString);

			public string FormatCnc(CommandBase command, string currString) {
				// The cast holds because ProcessCommand only uses a formatter whose SupportedType
				// is in the command's own type chain.
				return FormatCncInternal((T)command, currString);
			}

			public Type SupportedType => typeof(T);
		}

		class BaseFormatter : FormatterBase<CommandBase> {
			protected override string FormatCncInternal(CommandBase cmd, string currString) {
				return $"N{cmd.N}";
			}
		}

		class MFormatter : FormatterBase<MCommand> {
			protected override string FormatCncInternal(MCommand cmd, string currString) {
				return $"{currString} M{cmd.M}";
			}
		}

		class MoveFormatter : FormatterBase<MoveCommand> {
			protected override string FormatCncInternal(MoveCommand cmd, string currString) {
				return $"{currString} X{cmd.TargetPosition.X} Y{cmd.TargetPosition.Y} Z{cmd.TargetPosition.Z}";
			}
		}

		class LinearMoveFormatter : FormatterBase<LinearMoveCommand> {
			protected override string FormatCncInternal(LinearMoveCommand cmd, string currString) {
				// Quick moves write G00; every other move type writes G01.
				return $"{currString} G0{(cmd.MoveType == MoveType.QuickMove ? 0 : 1)}";
			}
		}

		class CircularMoveFormatter : FormatterBase<CircularMoveCommand> {

			protected override string FormatCncInternal(CircularMoveCommand cmd, string currString) {
				// Counter-clockwise writes G03 and clockwise writes G02, followed by the radius.
				return $"{currString} G0{(cmd.Direction == Angle.Direction.Ccw ? 3 : 2)} R{cmd.Radius}";
			}
		}

		private interface ICommandFormatter {
			string FormatCnc(CommandBase command, string currString);

			Type SupportedType { get; }
		}

	}
}
