using System.ComponentModel.Composition.Hosting;
using DRAVOLIA.Tests.Core;

namespace DRAVOLIA.Tests.GUI
{
    /// <summary>
    /// Composes GUI view models over Core's container. The GUI assembly can't be catalogued whole
    /// under Mono (its views need WPF), so only the named parts are.
    /// </summary>
    public static class GuiParts
    {
        public static CompositionContainer Compose(params System.Type[] parts)
        {
            return new CompositionContainer(new TypeCatalog(parts), CoreContainer.Container);
        }
    }
}
