/*
 * Marks a class for MEF export under the shared "View" contract, with its region and view names
 * carried as export metadata through IViewExport.
 */
using System;
using System.ComponentModel.Composition;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	[MetadataAttribute]
	public class ViewExportAttribute : ExportAttribute, IViewExport
	{
		internal const string VIEW_CONTRACT_NAME = "View";

		public ViewExportAttribute(string regionName, string viewName) : base(VIEW_CONTRACT_NAME)
		{
			RegionName = regionName;
			ViewName = viewName;
		}

		public string ViewName { get; }

		public string RegionName { get; }
	}
}
