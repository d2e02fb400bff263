using System;
using System.Windows.Forms;

namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// Modal browser window for a login page (e.g. OAuth authorization): the user signs in, closes
    /// the window, and the cookies of the page last shown are handed back in ResultCookie.
    /// </summary>
    public class WebBrowserDialog
    {
        public String ResultCookie { get; private set; }

        public void show(String uri)
        {
            using (Form form = new Form())
            using (WebBrowser browser = new WebBrowser())
            {
                form.Text = uri;
                form.Width = 800;
                form.Height = 600;
                form.StartPosition = FormStartPosition.CenterScreen;
                browser.Dock = DockStyle.Fill;
                form.Controls.Add(browser);
                browser.DocumentCompleted += (sender, e) =>
                {
                    if (browser.Document != null)
                    {
                        ResultCookie = browser.Document.Cookie;
                    }
                };
                browser.Navigate(uri);
                form.ShowDialog();
            }
        }
    }
}
