/*
 * Turns a slider position into a Speed through an Interpolator built from the comma-separated
 * SpeedLevels string. The levels are spread evenly from 0 to Slider.Maximum. One marker element
 * per level is placed in a custom canvas so that it lines up with its point, and double-clicking a
 * marker moves the slider onto that level. The step buttons move by LargeChange and keep the value
 * within the slider's range. SliderValue produces a speed only after SpeedLevels has built the
 * interpolator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.Movement
{
    /// <summary>
    /// Interaction logic for SpeedSliderView.xaml
    /// </summary>
    public partial class SpeedSliderView
    {
        public static readonly DependencyProperty SpeedProperty = DependencyProperty.Register("Speed", typeof (double),
            typeof (SpeedSliderView), new PropertyMetadata(0.0));

        public double Speed
        {
            get { return (double) GetValue(SpeedProperty); }
            set { SetValue(SpeedProperty, value); }
        }

        private Interpolator interpolator;

        private IList<double> speedLevels;

        /// <summary>
        /// This is write-only. A value written before SpeedLevels is set is ignored, because no
        /// interpolator exists yet.
        /// </summary>
        public double SliderValue
        {
            set
            {
                if (interpolator != null)
                    Speed = interpolator.GetValue(value);
            }
        }

        /// <summary>
        /// This is write-only. Each assignment validates the list and rebuilds the interpolator and
        /// the markers. For example, "0, 100, 1000" gives three levels.
        /// </summary>
        public string SpeedLevels
        {
            set
            {
                var speedLevelStrs = value.SplitAndTrim(',');
                if( speedLevelStrs.Length < 2)
                    throw new ArgumentException($"The {nameof(SpeedLevels)} must contain at least two values!");
                // double.Parse uses the current culture and throws on text that is not a number.
                // Because items are split on commas, a comma can never act as a decimal separator
                // here.
                var speedLevels = speedLevelStrs.Select(double.Parse).ToList();
                if(!speedLevels.IsIncreasing())
                    throw new ArgumentException($"The {nameof(SpeedLevels)} needs to be increasing sequence!");

                InitializeSpeedSetters(speedLevels);
            }
        }

        public SpeedSliderView()
        {
            InitializeComponent();
        }

        private void MoveSlider_Click(object sender, RoutedEventArgs e)
        {
            var buttonBase = (ButtonBase) sender;
            // A Tag of "1" steps up, and any other Tag steps down.
            var sign = "1" == (string) buttonBase.Tag ? 1 : -1;
            Slider.Value += sign * Slider.LargeChange;
            Slider.Value = MyMath.Clamp(Slider.Value, Slider.Minimum, Slider.Maximum);
        }

        private void InitializeSpeedSetters(IList<double> speedLevels)
        {
            #region order setters into one line

            var panel = new SpeedSetterPanel();

            interpolator = new Interpolator();
            // Points are spaced evenly along the slider. For example, with Maximum 10 and levels
            // [0, 100, 1000], dist is 5 and the points are (0, 0), (5, 100) and (10, 1000).
            // Slider.Maximum is read only here, so changing it later takes effect only after the
            // next SpeedLevels assignment.
            var dist = Slider.Maximum/(speedLevels.Count - 1);
            var index = 0;
            foreach (var speedLevel in speedLevels)
                interpolator.AddPoint(new Vector2(index++*dist, speedLevel));
            this.speedLevels = speedLevels;

            for (var i = 0; i < speedLevels.Count; i++)
            {
                var speedSetter = (FrameworkElement) FindResource("SpeedSetter");
                // The Tag holds the level index that SpeedSetter_MouseDown reads back.
                speedSetter.Tag = i;
                panel.Children.Add(speedSetter);
            }

            // Each assignment replaces the previous panel instead of adding to it.
            SpeedSetterPanelWrapper.Children.Clear();
            SpeedSetterPanelWrapper.Children.Add(panel);

            #endregion

            // Recomputes Speed for the current slider position under the new levels.
            SliderValue = Slider.Value;
        }

        /// <summary>
        /// Canvas that lines its children up under evenly spaced slider points.
        /// </summary>
        private class SpeedSetterPanel : Canvas
        {
            protected override Size MeasureOverride(Size constraint)
            {
                var size = new Size(constraint.Width, constraint.Height);
                foreach (UIElement child in InternalChildren)
                {
                    child.Measure(constraint);
                    // The reported height ends up as the last child's desired height, and the
                    // width is taken from the constraint.
                    size.Height = child.DesiredSize.Height;
                }
                return size;
            }

            protected override Size ArrangeOverride(Size arrangeSize)
            {
                // The first child is pinned left and the last pinned right, and each middle child
                // is centred on i*width/(count-1). For example, with width 300 and three children,
                // the middle one is centred at 150. A single child is treated as the first.
                for (var i = 0; i < InternalChildren.Count; i++)
                {
                    var child = InternalChildren[i];
                    if (i == 0)
                        child.SetValue(LeftProperty, 0.0);
                    else if (i == InternalChildren.Count - 1)
                        child.SetValue(RightProperty, 0.0);
                    else
                    {
                        var dist = arrangeSize.Width/(InternalChildren.Count - 1);
                        var pos = i*dist - child.DesiredSize.Width/2;
                        child.SetValue(LeftProperty, pos);
                    }
                }
                // The base Canvas arrange places each child by the Left or Right values set above.
                return base.ArrangeOverride(arrangeSize);
            }
        }

        private void SpeedSetter_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a double-click moves the slider. Single clicks are ignored.
            if (e.ClickCount != 2)
                return;
            var element = (FrameworkElement) sender;
            var index = (int) element.Tag;
            var count = speedLevels.Count;
            var dist = Slider.Maximum/(count - 1);
            // This uses the same spacing as the interpolator points, so the slider lands exactly
            // on the chosen level. For example, index 1 of 3 with Maximum 10 gives 5.
            Slider.Value = dist*index;
        }
    }
}
