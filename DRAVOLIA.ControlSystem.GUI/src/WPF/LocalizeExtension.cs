/*
 * A markup extension that binds a target to a localized resource and updates it when the
 * localization changes. ProvideValue builds a one-way Binding to the Value property of a private
 * LocalizationTrigger. The trigger reads its key from LocalizationProvider.Instance on each get
 * and applies Case to string results only. It raises PropertyChanged for Value whenever the
 * provider reports a change, so the binding re-reads. When the target property is not a
 * DependencyProperty, the Binding object itself is returned instead of its value.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using DRAVOLIA.ControlSystem.GUI.Localization;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.WPF
{
    public class LocalizeExtension : MarkupExtension
    {
        public enum CaseMode
        {
            Normal = 0,
            Upper = 1,
            Lower = 2
        }

        private class LocalizationTrigger : NotifyBase
        {
            private readonly ILocalizationProvider provider;
            private readonly string key;
            private readonly CaseMode caseMode;

            public object Value
            {
                get
                {
                    object retVal = provider.GetLocalizedObject(key);

                    if (caseMode != CaseMode.Normal && retVal is string)
                    {
                        var stringVal = (string) retVal;
                        // ToUpper and ToLower use the current culture; a non-string localized
                        // object is returned unchanged.
                        retVal = caseMode == CaseMode.Upper ? stringVal.ToUpper() : stringVal.ToLower();
                    }

                    return retVal;
                }
            }

            public LocalizationTrigger(string key, CaseMode caseMode)
            {
                this.provider = LocalizationProvider.Instance;
                this.key = key;
                this.caseMode = caseMode;
                // Each trigger registers its own handler with the provider, and each ProvideValue
                // call creates a new trigger.
                provider.AddChangedHandler(LocalizationRefresh);
            }

            private void LocalizationRefresh(object sender, EventArgs eventArgs)
            {
                OnPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Overwritten by every ProvideValue call.
        /// </summary>
        private Binding binding;
        public string Key { get; set; }

        public CaseMode Case { get; set; } = CaseMode.Normal;

        public LocalizeExtension() {}

        public LocalizeExtension(string key)
        {
            Key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            binding = new Binding("Value")
            {
                Source = new LocalizationTrigger(Key, Case),
                Mode = BindingMode.OneWay
            };

            // Value processing taken from AutoUpdateBinding
            var target = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;

            // A null target or a DependencyProperty target goes to binding.ProvideValue instead.
            if (target != null && !(target.TargetProperty is DependencyProperty))
            {
                return binding;
            }

            return binding.ProvideValue(serviceProvider);
        }
    }
}
