/*
 * Holds the process-wide MEF container as static state. Bootstrapper sets it once, and the static
 * helpers read it, doing nothing or returning null while it is unset. In the designer, where no
 * bootstrap runs, the getter instead builds a small container that holds BasicFormatter alone.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using DRAVOLIA.ControlSystem.Core.Annotations;
using DRAVOLIA.ControlSystem.Core.Di;
using DRAVOLIA.ControlSystem.Core.Util;

namespace DRAVOLIA.ControlSystem.Core
{
    public class ContainerService
    {
        private static CompositionContainer container;

        public static bool Initialized => container != null;

        public static CompositionContainer Container
        {
            get
            {
                // This path runs only when the container is unset and in design mode; at runtime
                // an unset container stays null until bootstrap sets it.
                if (container == null && IsInDesignTime)
                { // special construction for designtime. Containers containing disinged controls probably did not
                    // bootstrap frameworkt mainly do to lack of limits from
                    SetupDesignTimeContainer();
                }

                return container;
            }
            internal set
            {
                if (container != null) throw new System.InvalidOperationException("Container already set");
                container = value;
            }
        }

        [CanBeNull]
        public static T GetExportedValue<T>(string contractName= null)  where T: class
        {
            // Returns null before bootstrap; otherwise MEF's GetExportedValue throws unless
            // exactly one export matches.
            return Container?.GetExportedValue<T>(contractName);
        }

        public static void SatisfyImportsOnce(object obj)
        {
            // Objects built in the designer or before bootstrap keep their imports unset instead
            // of failing.
            if (IsInDesignTime)
                return;
            if (Container== null)
                return;
            AttributedModelServices.SatisfyImportsOnce(Container, obj);
        }

        public static bool IsInDesignTime => DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject());

        private static void SetupDesignTimeContainer()
        {
            var aggregateCatalog = new AggregateCatalog();
            TypeCatalog typeCatalog = new TypeCatalog(typeof(BasicFormatter));
            aggregateCatalog.Catalogs.Add(typeCatalog);
            container = new CompositionContainer(aggregateCatalog);
        }
    }
}
