/*
 * Rebuilds the text shown in the Comments control each time the view's DataContext changes. A
 * stateful entity's comments are sorted by creation date, and each one becomes a bold "date:owner"
 * header followed by its description. Any other context sets the text to null.
 */
using System.Linq;
using System.Text;
using System.Windows;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;

namespace HappyBa.Components
{
    /// <summary>
    /// Interaction logic for DetailsView.xaml
    /// </summary>
    public partial class DetailsView
    {
        public DetailsView()
        {
            InitializeComponent();
            // This is subscribed after InitializeComponent, so the Comments element already exists
            // when the handler first runs.
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var entity = DataContext as UIEntityBase;
            Comments.Value = entity == null
                                 ? null
                                 : BuildComments(entity);
        }

        private static string BuildComments(UIEntityBase entity)
        {
            var item = entity as UIStatebleEntityBase;
            // Entities that are not stateful have no comments list, so they get null, just as a
            // missing DataContext does.
            if (item == null) return null;

            var descriptionBuilder = new StringBuilder();
            // OrderBy is a stable sort, so comments with equal dates keep their original order.
            foreach (UIComment comment in item.Comments.OrderBy(x => x.CreateDate))
            {
                descriptionBuilder.AppendLine(string.Format("<p/><b>{0}:{1}</b><p/>", comment.CreateDate.ToShortDateString(), comment.Owner));
                descriptionBuilder.AppendLine(comment.Description);
            }
            return descriptionBuilder.ToString();
        }
    }
}
