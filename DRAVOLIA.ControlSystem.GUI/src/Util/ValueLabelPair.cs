/*
 * Pairs a typed value with the text shown for it; ToString returns only the label, so controls
 * that display items as text show the label.
 */
namespace DRAVOLIA.ControlSystem.GUI.Util
{
    public abstract class ValueLabelPair {

        public static string EmptyLabel = "---";

        protected ValueLabelPair() {
        }
    }

    public class ValueLabelPair<T> : ValueLabelPair {
        
        public static ValueLabelPair<T> Empty { get => new ValueLabelPair<T>(default(T), EmptyLabel); }

        public T Value { get; }
        public string Label { get; }

        /// <summary>
        /// A null value gives a null label; Empty instead pairs default(T) with the shared
        /// EmptyLabel.
        /// </summary>
        public ValueLabelPair(T value) : this(value, value?.ToString()) {
        }

        public ValueLabelPair(T value, object label) : this(value, label?.ToString()) {
        }

        public ValueLabelPair(T value, string label) {
            Value = value;
            Label = label;
        }

        public override string ToString() => Label;

    }

}
