// Stand-in replacement for the maker's library Mnk.Library (Common: keyed data model).
using System;
using System.ComponentModel;

namespace Mnk.Library.Common.UI.Model
{
    public class Data : ICloneable, INotifyPropertyChanged
    {
        private string key;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Key
        {
            get { return key; }
            set
            {
                key = value;
                OnPropertyChanged(nameof(Key));
            }
        }

        public virtual object Clone()
        {
            return new Data { Key = Key };
        }

        public override string ToString() => Key;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
