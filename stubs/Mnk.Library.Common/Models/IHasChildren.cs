// Stand-in replacement for the maker's library Mnk.Library (Common: tree model interface).
using System.Collections.Generic;

namespace Mnk.Library.Common.Models
{
    public interface IHasChildren
    {
        IList<IHasChildren> Children { get; }
    }
}
