// Stand-in replacement for the maker's library Mnk.Library (WpfControls: extra input values).
using System.Collections.Generic;

namespace Mnk.Library.WpfControls.Tools
{
    public class Templates : List<string>
    {
    }
}
