// Stand-in replacement for the maker's library Mnk.Library (Common: progress updater interface).
namespace Mnk.Library.Common.MT
{
    public interface IUpdater
    {
        void Update(string caption, int done, int total);
    }
}
