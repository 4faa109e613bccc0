// Stand-in replacement for the maker's library Mnk.Library (Common: checkable data model).
namespace Mnk.Library.Common.UI.Model
{
    public class CheckableData : Data
    {
        private bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        public override object Clone()
        {
            return new CheckableData { Key = Key, IsChecked = IsChecked };
        }
    }

    public class CheckableData<T> : CheckableData
    {
        public T Value { get; set; }

        public override object Clone()
        {
            return new CheckableData<T> { Key = Key, IsChecked = IsChecked, Value = Value };
        }
    }
}
