using System;

namespace DRAVOLIA.WPFUtil.MarkupExtension
{
    /// <summary>
    /// Markup extension that provides itself, so a converter can be written inline in XAML.
    /// </summary>
    public abstract class SelfProvidingMarkupExtension : System.Windows.Markup.MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
