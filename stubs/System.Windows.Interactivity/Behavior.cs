// Stand-in for System.Windows.Interactivity's Behavior, Behavior<T> and Interaction: a behavior is
// attached to its element when it is added to that element's Interaction.Behaviors collection.
using System;
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        internal abstract void Attach(DependencyObject associatedObject);
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        internal override void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = (T) associatedObject;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }
    }

    public class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection) obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
