// Stand-in replacement for the maker's library Mnk.Library (WpfControls: tree view node).
using System.Collections.ObjectModel;
using System.ComponentModel;
using Mnk.Library.Common.Models;

namespace Mnk.Library.WpfControls.Components.CheckableTreeView
{
    public class Node : INotifyPropertyChanged
    {
        private bool isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;

        public IHasChildren Data { get; set; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded)));
            }
        }

        public ObservableCollection<Node> Parent { get; } = new ObservableCollection<Node>();

        public ObservableCollection<Node> Children { get; } = new ObservableCollection<Node>();
    }
}
