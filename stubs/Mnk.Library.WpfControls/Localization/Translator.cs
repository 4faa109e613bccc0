// Stand-in replacement for the maker's library Mnk.Library (WpfControls: translation culture).
using System.Globalization;

namespace Mnk.Library.WpfControls.Localization
{
    public static class Translator
    {
        public static CultureInfo Culture { get; set; }
    }
}
