/*
 * Narrows MEF export lookup so that a single-valued import gets at most one candidate: the one
 * whose "Priority" metadata is lowest, with a missing value counting as 0. Collection imports skip
 * the selection and receive every export the aggregated catalogs report. Exports marked
 * int.MaxValue are never picked for single imports, so such a part stays hidden from them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Di
{
    /// <summary>
    /// Aggregation catalog that selects the minimum priority exported MEF part when multiple applicable export mapping is found
    /// </summary>
    internal class MyAggregateCatalog : AggregateCatalog
    {
        public override IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
        {
            var possibleExports = base.GetExports(definition);
            // Collection imports keep all candidates unfiltered, int.MaxValue ones included.
            if (definition.Cardinality == ImportCardinality.ZeroOrMore)
            {
                return possibleExports;
            }

            var export = SelectExportBasedPriority(possibleExports);
            // With no selectable candidate the import sees no export at all instead of several
            // competing ones.
            return export == null ? Enumerable.Empty<Tuple<ComposablePartDefinition, ExportDefinition>>() : CollectionUtils.SingleEnumerable(export);
        }

        private Tuple<ComposablePartDefinition, ExportDefinition> SelectExportBasedPriority(IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> possibleExports)
        {
            Tuple<ComposablePartDefinition, ExportDefinition> export = null;
            var minPriority = int.MaxValue;
            foreach (var possibleExport in possibleExports)
            {
                // The metadata value must be a boxed int or the cast throws; example: priorities
                // 5, 2 and int.MaxValue give the export with 2.
                var priority = (int) possibleExport.Item2.Metadata.GetOrDefault("Priority", (object) 0);
                if (priority == int.MaxValue)
                {
                    // to register a part that is unavailable, users can register export with INT_MAX priority
                }
                else if (priority < minPriority)
                {
                    minPriority = priority;
                    export = possibleExport;
                }
            }

            return export;
        }
    }
}
