// Stand-in for Prism 6's regions (Prism.Regions), written from the calls that
// DRAVOLIA.ControlSystem.Core and the GUI make: a region is a named list of views shown by
// the control that carries the RegionManager.RegionName attached property.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using CommonServiceLocator;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]

namespace Prism.Regions
{
    public class Region
    {
        public Region(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public ObservableCollection<object> Views { get; } = new ObservableCollection<object>();

        public void Add(object view, string viewName)
        {
            Views.Add(view);
        }
    }

    /// <summary>
    /// Behaviour attached to each region when the region is created.
    /// </summary>
    public abstract class RegionBehavior
    {
        public Region Region { get; set; }

        public void Attach()
        {
            OnAttach();
        }

        protected abstract void OnAttach();
    }

    public interface IRegionBehaviorFactory : IEnumerable<string>
    {
        bool AddIfMissing(string behaviorKey, Type behaviorType);

        RegionBehavior CreateFromKey(string key);
    }

    /// <summary>
    /// Behaviour types by key; each region gets new instances from the service locator.
    /// </summary>
    [Export(typeof(IRegionBehaviorFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
        private readonly Dictionary<string, Type> behaviors = new Dictionary<string, Type>();

        public bool AddIfMissing(string behaviorKey, Type behaviorType)
        {
            if (behaviors.ContainsKey(behaviorKey))
                return false;
            behaviors.Add(behaviorKey, behaviorType);
            return true;
        }

        public RegionBehavior CreateFromKey(string key)
        {
            return (RegionBehavior)ServiceLocator.Current.GetInstance(behaviors[key]);
        }

        public IEnumerator<string> GetEnumerator() => behaviors.Keys.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IRegionAdapter
    {
        Region Initialize(object regionTarget, string regionName);
    }

    /// <summary>
    /// Shows the region's views as the items of an ItemsControl, such as a TabControl.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ItemsControlRegionAdapter : IRegionAdapter
    {
        private readonly IRegionBehaviorFactory behaviorFactory;

        [ImportingConstructor]
        public ItemsControlRegionAdapter(IRegionBehaviorFactory behaviorFactory)
        {
            this.behaviorFactory = behaviorFactory;
        }

        public Region Initialize(object regionTarget, string regionName)
        {
            var region = new Region(regionName);
            ((ItemsControl)regionTarget).ItemsSource = region.Views;
            foreach (var key in behaviorFactory)
            {
                var behavior = behaviorFactory.CreateFromKey(key);
                behavior.Region = region;
                behavior.Attach();
            }
            return region;
        }
    }

    /// <summary>
    /// Region adapters by control type; a control takes the adapter of its nearest mapped base
    /// type.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            mappings[controlType] = adapter;
        }

        public IRegionAdapter GetMapping(Type controlType)
        {
            for (var type = controlType; type != null; type = type.BaseType)
            {
                if (mappings.TryGetValue(type, out var adapter))
                    return adapter;
            }
            throw new KeyNotFoundException($"No region adapter for {controlType}");
        }
    }

    public static class RegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        /// <summary>
        /// The region is made once the control is loaded, so the view that holds the control has
        /// finished its constructor before views arrive.
        /// </summary>
        private static void OnRegionNameChanged(DependencyObject regionTarget, DependencyPropertyChangedEventArgs e)
        {
            var regionName = (string)e.NewValue;
            if (regionTarget is FrameworkElement element && !element.IsLoaded)
            {
                RoutedEventHandler onLoaded = null;
                onLoaded = (sender, args) =>
                {
                    element.Loaded -= onLoaded;
                    CreateRegion(regionTarget, regionName);
                };
                element.Loaded += onLoaded;
                return;
            }
            CreateRegion(regionTarget, regionName);
        }

        private static void CreateRegion(DependencyObject regionTarget, string regionName)
        {
            ServiceLocator.Current.GetInstance<RegionAdapterMappings>().GetMapping(regionTarget.GetType()).Initialize(regionTarget, regionName);
        }
    }
}
