/*
 * TextBox with the same unit-label pair that UnitSlider declares, a text and its padding, held as
 * dependency properties for a theme template to show beside the typed value.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVOLIA.ControlSystem.GUI.Controls
{
    public class UnitTextBox : TextBox
    {
        public string UnitText
        {
            get { return (string)this.GetValue(UnitTextProperty); }
            set { this.SetValue(UnitTextProperty, value); }
        }

        public Thickness UnitTextPadding
        {
            get { return (Thickness)this.GetValue(UnitTextPaddingProperty); }
            set { this.SetValue(UnitTextPaddingProperty, value); }
        }

        /// <summary>
        /// Empty string by default; setting it invalidates measure, arrange and render, so the box
        /// re-lays itself out for a new label width.
        /// </summary>
        public static readonly DependencyProperty UnitTextProperty =
            DependencyProperty.Register("UnitText", typeof(string), typeof(UnitTextBox),
            new FrameworkPropertyMetadata(""
                , FrameworkPropertyMetadataOptions.AffectsMeasure
                | FrameworkPropertyMetadataOptions.AffectsArrange
                | FrameworkPropertyMetadataOptions.AffectsRender
                ));

        /// <summary>
        /// Thickness(3, 0, 3, 0) gives 3 units of space left and right of the label and none above
        /// or below.
        /// </summary>
        public static readonly DependencyProperty UnitTextPaddingProperty =
            DependencyProperty.Register("UnitTextPadding", typeof(Thickness), typeof(UnitTextBox),
            new FrameworkPropertyMetadata(new Thickness(3, 0, 3, 0)
                , FrameworkPropertyMetadataOptions.AffectsMeasure
                | FrameworkPropertyMetadataOptions.AffectsArrange
                | FrameworkPropertyMetadataOptions.AffectsRender
            ));

        /// <summary>
        /// Makes WPF look up a theme style keyed on UnitTextBox instead of the plain TextBox style.
        /// </summary>
        static UnitTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UnitTextBox), new FrameworkPropertyMetadata(typeof(UnitTextBox)));
        }
    }
}
