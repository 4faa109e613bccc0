// Stand-in replacement for the maker's library Mnk.Library (WpfControls: XAML translate extension).
using System;
using System.Resources;
using System.Windows.Markup;

namespace Mnk.Library.WpfControls.Localization
{
    public class TranslateExtension : MarkupExtension
    {
        private readonly string key;
        private readonly ResourceManager manager;

        public TranslateExtension(string key, ResourceManager manager)
        {
            this.key = key;
            this.manager = manager;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return manager.GetString(key, Translator.Culture);
        }
    }
}
