// Stand-in replacement for the maker's library Mnk.Library (Common: collection of checkable data).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mnk.Library.Common.UI.Model;

namespace Mnk.Library.Common.UI.ModelsContainers
{
    public class CheckableDataCollection<T> : ObservableCollection<T> where T : CheckableData
    {
        public IEnumerable<T> CheckedItems => this.Where(x => x.IsChecked);

        public CheckableDataCollection<T> Clone()
        {
            var result = new CheckableDataCollection<T>();
            foreach (var item in this)
            {
                result.Add((T)item.Clone());
            }
            return result;
        }
    }
}
