/*
 * Region behavior that fills a region with views exported under the view contract whose metadata
 * names that region. It runs on attach and again whenever MEF recomposes the import, so later
 * exports are added as well. The region filter runs first, so only views for this region are
 * created, and views already in the region are skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Prism.Regions;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.Core.Modularity
{
    /// <summary>
    /// NonShared gives each region its own behavior instance and import list.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public class AutoPopulateExportedViewsBehavior : RegionBehavior, IPartImportsSatisfiedNotification
    {
        [ImportMany(ViewExportAttribute.VIEW_CONTRACT_NAME, AllowRecomposition = true)]
        private ICollection<System.Lazy<object, IViewExport>> RegisteredViews { get; } = new List<System.Lazy<object, IViewExport>>();

        protected override void OnAttach()
        {
            AddRegisteredViews();
        }

        public void OnImportsSatisfied()
        {
            AddRegisteredViews();
        }

        private void AddRegisteredViews()
        {
            if (Region == null)
                return;
            RegisteredViews.Where(v => v.Metadata.RegionName == Region.Name)
                .Where(v => !Region.Views.Contains(v.Value))
                .ForEach(AddViewToRegion);
        }

        private void AddViewToRegion(Lazy<object, IViewExport> view)
        {
            Region.Add(view.Value, view.Metadata.ViewName);
        }
    }
}
