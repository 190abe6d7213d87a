using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.Controls
{
    /// <summary>
    /// Control for selection of some items and supporting back using <see cref="PushView"/> and <see cref="PopView"/> methods.
    /// Should be owner drawn because down item selection will switch which item will be shown up,
    /// look StackSelector.xaml in Themes folder for more informations.
    /// </summary>
    public class StackSelector : Selector
    {
        static StackSelector()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StackSelector), new FrameworkPropertyMetadata(typeof(StackSelector)));
        }

        private readonly Stack<object> contentStack = new Stack<object>();

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (Items.Count > 0)
                SelectedItem = Items[0];

            // Items 1 to Count-1 are pushed from the last one down. With three items, 2 is pushed
            // and then 1, so the first pop returns Items[1].
            if (Items.Count > 1)
                LoopUtil.To(Items.Count - 1, 1).Including().Do(i => contentStack.Push(Items[i]));
        }

        public void PushView(object newView)
        {
            // A null selection is never pushed here.
            if (SelectedItem != null)
                contentStack.Push(SelectedItem);

            this.Items.Add(newView);
            SelectedItem = newView;
        }

        public void PopView()
        {
            // When the stack is empty the selection becomes null instead of throwing. The current
            // view is removed from Items either way.
            var newSelection = contentStack.IsEmpty() ? null : contentStack.Pop();
            this.Items.Remove(SelectedItem);
            SelectedItem = newSelection;
        }

        public object Top()
        {
            // Throws InvalidOperationException when the stack is empty.
            return contentStack.Peek();
        }
    }
}
