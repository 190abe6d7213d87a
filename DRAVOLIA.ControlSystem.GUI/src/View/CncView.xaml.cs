using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using DRAVOLIA.ControlSystem.GUI.Controls;
using DRAVOLIA.WPFUtil.Controls;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    /// <summary>
    /// Logika pro CncView.xaml
    /// </summary>
    // ReSharper disable once RedundantExtendsListEntry - used for XAML designer typing
    public partial class CncView : UserControl
    {
        public static OverlayPresenter Overlay { get; private set; }
        
        public CncView() {
            InitializeComponent();
            // Each new CncView overwrites the static Overlay, so it points at the overlay of the
            // most recently constructed view.
            Overlay = this.overlay;
        }
    }
}
