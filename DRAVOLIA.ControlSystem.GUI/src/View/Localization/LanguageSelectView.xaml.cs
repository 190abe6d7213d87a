/*
 * Language picker control with a SelectedCulture value for its host to bind and an AllowNull flag.
 * The list of choices comes from a LanguageSelectViewModel that the container injects into the
 * ViewModel property. Unlike DiagnosticsView, this control does not make that view model its
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DRAVOLIA.ControlSystem.Core;

namespace DRAVOLIA.ControlSystem.GUI.View.Localization
{
    /// <summary>
    /// Interaction logic for LanguageSelectView.xaml
    /// </summary>
    public partial class LanguageSelectView
    {
        /// <summary>
        /// BindsTwoWayByDefault makes bindings on SelectedCulture write back without an explicit
        /// Mode. The PropertyChanged trigger pushes each new selection to the source right away
        /// instead of waiting for focus loss.
        /// </summary>
        public static readonly DependencyProperty SelectedCultureProperty =
            DependencyProperty.Register("SelectedCulture", typeof (CultureInfo), typeof (LanguageSelectView),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
                {
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                });

        public CultureInfo SelectedCulture
        {
            get { return (CultureInfo) GetValue(SelectedCultureProperty); }
            set { SetValue(SelectedCultureProperty, value); }
        }

        /// <summary>
        /// Defaults to false when the host does not set it.
        /// </summary>
        public static readonly DependencyProperty AllowNullProperty =
            DependencyProperty.Register("AllowNull", typeof (bool), typeof (LanguageSelectView),
                new FrameworkPropertyMetadata(false));

        public bool AllowNull
        {
            get { return (bool) GetValue(AllowNullProperty); }
            set { SetValue(AllowNullProperty, value); }
        }

        [Import]
        public LanguageSelectViewModel ViewModel { get; set; }

        public LanguageSelectView()
        {
            // Imports run before InitializeComponent, so ViewModel is set by the time the XAML is
            // loaded.
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }
    }
}
