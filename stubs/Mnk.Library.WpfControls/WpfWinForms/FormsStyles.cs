// Stand-in replacement for the maker's library Mnk.Library.WpfWinForms: Windows Forms styles.
namespace Mnk.Library.WpfWinForms
{
    public static class FormsStyles
    {
        /// <summary>
        /// Turns on visual styles for the Windows Forms dialogs the application shows.
        /// </summary>
        public static void Enable()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
        }
    }
}
