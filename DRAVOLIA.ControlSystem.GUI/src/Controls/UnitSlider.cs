/*
 * Slider with two extra dependency properties, a unit label and its padding, which a theme
 * template can show beside the slider; the class itself draws nothing with them.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRAVOLIA.ControlSystem.GUI.Controls
{
    public class UnitSlider : Slider
    {
        public string UnitText
        {
            get { return (string)GetValue(UnitTextProperty); }
            set { SetValue(UnitTextProperty, value); }
        }

        public Thickness UnitTextPadding
        {
            get { return (Thickness)GetValue(UnitTextPaddingProperty); }
            set { SetValue(UnitTextPaddingProperty, value); }
        }

        /// <summary>
        /// Empty string by default; any change re-runs measure, arrange and render, so a longer or
        /// shorter label resizes the control.
        /// </summary>
        public static DependencyProperty UnitTextProperty =
            DependencyProperty.Register("UnitText", typeof(string), typeof(UnitSlider),
            new FrameworkPropertyMetadata(""
                , FrameworkPropertyMetadataOptions.AffectsMeasure
                | FrameworkPropertyMetadataOptions.AffectsArrange
                | FrameworkPropertyMetadataOptions.AffectsRender
            ));

        /// <summary>
        /// The default Thickness(3, 0, 3, 0) leaves 3 units of space left and right of the label
        /// and none above or below.
        /// </summary>
        public static DependencyProperty UnitTextPaddingProperty =
            DependencyProperty.Register("UnitTextPadding", typeof(Thickness), typeof(UnitSlider),
            new FrameworkPropertyMetadata(new Thickness(3, 0, 3, 0)
                , FrameworkPropertyMetadataOptions.AffectsMeasure
                | FrameworkPropertyMetadataOptions.AffectsArrange
                | FrameworkPropertyMetadataOptions.AffectsRender
            ));

        /// <summary>
        /// Makes WPF look up a theme style keyed on UnitSlider instead of the plain Slider style.
        /// </summary>
        static UnitSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UnitSlider), new FrameworkPropertyMetadata(typeof(UnitSlider)));
        }
    }
}
