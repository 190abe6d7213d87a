/*
 * At construction, registers the System and System.Windows namespaces and this assembly with
 * QuickConverter's tokenizer. It is marked AutoCreate and is also created by DesignTimeSetup.
 */
using DRAVOLIA.ControlSystem.Core.Lifecycle;

namespace DRAVOLIA.ControlSystem.GUI.Util
{
    [AutoCreate]
    public class QuickConverterSetup
    {
        public QuickConverterSetup()
        {
            QuickConverter.EquationTokenizer.AddNamespace(typeof(object));
            QuickConverter.EquationTokenizer.AddNamespace(typeof(System.Windows.Visibility));
            QuickConverter.EquationTokenizer.AddAssembly(ApplicationInfo.AssemblyReference);
        }
    }
}
