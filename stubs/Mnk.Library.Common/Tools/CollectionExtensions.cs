// Stand-in replacement for the maker's library Mnk.Library (Common: collection tools).
using System;
using System.Collections.ObjectModel;

namespace Mnk.Library.Common.Tools
{
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> Clone<T>(this ObservableCollection<T> items) where T : ICloneable
        {
            var result = new ObservableCollection<T>();
            foreach (var item in items)
            {
                result.Add((T)item.Clone());
            }
            return result;
        }
    }
}
