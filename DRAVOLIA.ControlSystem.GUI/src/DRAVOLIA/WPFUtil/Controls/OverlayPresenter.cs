/*
 * A ContentControl whose template comes from the default style keyed to its own type. ModalShown
 * and ModalContent are dependency properties, so the template and outside bindings can follow
 * them.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVOLIA.WPFUtil.Controls
{
    /// <summary>
    /// Shows its content, and over it ModalContent while ModalShown is true (Themes/Generic.xaml).
    /// </summary>
    public class OverlayPresenter : ContentControl
    {
        /// <summary>
        /// Two-way by default, so a view model flag bound here is written back when the control
        /// hides the overlay itself; the default false leaves the overlay hidden.
        /// </summary>
        public static readonly DependencyProperty ModalShownProperty = DependencyProperty.Register(
            nameof(ModalShown), typeof(bool), typeof(OverlayPresenter),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ModalContentProperty = DependencyProperty.Register(
            nameof(ModalContent), typeof(object), typeof(OverlayPresenter));

        static OverlayPresenter()
        {
            // Without this override the control keeps the ContentControl style, and the overlay
            // template never applies.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OverlayPresenter), new FrameworkPropertyMetadata(typeof(OverlayPresenter)));
        }

        public bool ModalShown
        {
            get { return (bool) GetValue(ModalShownProperty); }
            set { SetValue(ModalShownProperty, value); }
        }

        public object ModalContent
        {
            get { return GetValue(ModalContentProperty); }
            set { SetValue(ModalContentProperty, value); }
        }

        /// <summary>
        /// Goes through the dependency property, so a two-way binding on ModalShown updates its
        /// source as well.
        /// </summary>
        public void HideModalContent()
        {
            ModalShown = false;
        }
    }
}
