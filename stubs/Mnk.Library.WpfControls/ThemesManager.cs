// Stand-in replacement for the maker's library Mnk.Library (WpfControls: themes manager).
using System;
using System.IO;
using System.Windows;
using System.Windows.Markup;

namespace Mnk.Library.WpfControls
{
    public interface IThemesManager
    {
        void Load(string name);
    }

    public class ThemesManager : IThemesManager
    {
        public void Load(string name)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Themes", name);
            using (var stream = File.OpenRead(path))
            {
                var context = new ParserContext { BaseUri = new Uri(path) };
                var dictionary = (ResourceDictionary)XamlReader.Load(stream, context);
                Application.Current.Resources.MergedDictionaries.Add(dictionary);
            }
        }
    }
}
