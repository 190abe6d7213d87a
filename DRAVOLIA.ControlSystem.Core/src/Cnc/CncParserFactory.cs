/*
 * Picks the first imported ICncParserFactory that accepts a given cnc type and asks it for a
 * parser; a type that no factory accepts raises ArgumentException.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Logging;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Cnc {
	
	[Export]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class CncParserFactory {
		/// <summary>
		/// MEF fills this list, and recomposition can change it after composition; when several
		/// factories accept a type, list order decides which one wins.
		/// </summary>
		[ImportMany(AllowRecomposition = true)]
		private IList<ICncParserFactory> parserFactories = new List<ICncParserFactory>();

		/// <summary>
		/// Creates a parser of specified cnc type.
		/// </summary>
		/// <param name="cncType"></param>
		/// <returns></returns>
		public ICncParser CreateParser(string cncType) {
			var factory = parserFactories.FirstOrDefault(p => p.Accepts(cncType));
			if (factory == null) {
				throw new System.ArgumentException($"No factory found for {nameof(cncType)} '{cncType}'");
			}

			var parser = factory.CreateParser(cncType);
			Debug.Assert(parser != null, $"The factory {factory.GetType().FullName} did not return parser instance. It is required to return one.");

			return parser;
		}

	}
}
