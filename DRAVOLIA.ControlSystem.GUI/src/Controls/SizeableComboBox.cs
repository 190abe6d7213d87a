using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DRAVOLIA.ControlSystem.GUI.Controls
{
	/// <summary>
	/// Provide property for start supporting size of dropdown list
	/// </summary>
	public class SizeableComboBox : ComboBox
	{
		static SizeableComboBox()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SizeableComboBox), new FrameworkPropertyMetadata(typeof(SizeableComboBox)));
		}

		private int selected;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The selection is cleared while the popup is measured and restored in the Loaded
			// handler, which reads this saved index.
			this.selected = this.SelectedIndex;
			this.SelectedIndex = -1;
			// The handler detaches itself after its first run.
			this.Loaded += this.SizeableComboBox_Loaded;
		}

		private void SizeableComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			Popup popup = this.GetTemplateChild("PART_Popup") as Popup;
			var child = popup.Child as FrameworkElement;

			// Force the border of the drop-down to be drawn.
			child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

			// The popup's desired width is added to the current width. For example, a popup of 120
			// and an actual width of 80 give a MinWidth of 200.
			this.MinWidth = child.DesiredSize.Width + this.ActualWidth;
			this.SelectedIndex = this.selected;

			// Clean up after ourselves.
			this.Loaded -= this.SizeableComboBox_Loaded;
		}
	}
}
