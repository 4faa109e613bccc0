using System.Windows.Controls;

namespace HappyBa.Components
{
    /// <summary>
    /// Shows the HTML text of <see cref="Value"/> in an embedded browser.
    /// </summary>
    public class DescriptionView : Border
    {
        private readonly WebBrowser browser = new WebBrowser();
        private string value;

        public DescriptionView()
        {
            Child = browser;
        }

        public string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                browser.NavigateToString("<html><head><meta charset=\"utf-8\"/></head><body>" + value + "</body></html>");
            }
        }
    }
}
