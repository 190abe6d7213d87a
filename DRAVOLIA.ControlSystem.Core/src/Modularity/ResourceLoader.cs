using System;
using System.Windows;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{

	/// <summary>
	/// Merges a module's WPF resource dictionary into the application-wide resources.
	/// </summary>
	class ResourceLoader
	{
		/// <summary>
		/// Loads resource dictionary
		/// </summary>
		/// <param name="resourceUri">Relative resource name in format {assemblyname};component/{path}/{dictionaryname_including_extension}</param>
		public void LoadModuleResources(Uri resourceUri)
		{
			ResourceDictionary dict = new ResourceDictionary();
			dict.Source = resourceUri;
			// Merged dictionaries are application-wide, so a key defined here can shadow keys from
			// dictionaries merged earlier.
			Application.Current.Resources.MergedDictionaries.Add(dict);
		}
	}
}
