using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using com.ibm.team.foundation.json;

namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// Shows an OSLC delegated selection or creation dialog in a modal browser window, following
    /// the window-name protocol: the window's name holds the return address while the picker runs,
    /// and the picker leaves its JSON response there when it goes back to that address.
    /// DialogResult is true when the response named at least one resource; SelectedElements then
    /// holds the label and URL of each.
    /// </summary>
    public class OSLCPicker
    {
        private const string WINDOW_NAME_PROTOCOL = "#oslc-core-windowName-1.0";
        private const string RETURN_URL = "about:blank";
        private const string CONFIG_CONTEXT_PARAMETER = "oslc_config.context";

        private readonly DependencyObject parent;
        private readonly string title;
        private readonly int width;
        private readonly int height;
        private readonly string globalContextUri;

        public bool? DialogResult { get; private set; }

        public List<PickerResult> SelectedElements { get; private set; }

        public OSLCPicker(DependencyObject parent, string title, int width, int height, string globalContextUri)
        {
            this.parent = parent;
            this.title = title;
            this.width = width;
            this.height = height;
            this.globalContextUri = globalContextUri;
        }

        /// <summary>
        /// Blocks until the picker answers or the window is closed (DialogResult false).
        /// </summary>
        public void ShowPicker(string pickerUrl)
        {
            DialogResult = false;
            SelectedElements = null;
            using (Form form = new Form())
            using (WebBrowser browser = new WebBrowser())
            {
                form.Text = title;
                form.Width = width;
                form.Height = height;
                form.StartPosition = FormStartPosition.CenterScreen;
                browser.Dock = DockStyle.Fill;
                browser.ScriptErrorsSuppressed = true;
                form.Controls.Add(browser);

                bool pickerStarted = false;
                browser.DocumentCompleted += (sender, e) =>
                {
                    if (!e.Url.ToString().StartsWith(RETURN_URL, StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }
                    if (!pickerStarted)
                    {
                        // The blank start page names the window with the return address, then
                        // hands over to the picker.
                        pickerStarted = true;
                        browser.Document.InvokeScript("eval", new object[] { "window.name = '" + RETURN_URL + "';" });
                        browser.Navigate(GetPickerAddress(pickerUrl));
                        return;
                    }
                    // Back at the return address: the window's name is the picker's response.
                    object response = browser.Document.InvokeScript("eval", new object[] { "window.name" });
                    SelectedElements = ParseResponse(response as string);
                    DialogResult = SelectedElements.Count > 0;
                    form.Close();
                };
                browser.Navigate(RETURN_URL);
                form.ShowDialog();
            }
        }

        private string GetPickerAddress(string pickerUrl)
        {
            string address = pickerUrl;
            if (!string.IsNullOrEmpty(globalContextUri))
            {
                address += (address.Contains("?") ? "&" : "?") + CONFIG_CONTEXT_PARAMETER + "=" + Uri.EscapeDataString(globalContextUri);
            }
            return address + WINDOW_NAME_PROTOCOL;
        }

        /// <summary>
        /// Reads {"oslc:results":[{"oslc:label":..,"rdf:resource":..}]} and the 1.0 form
        /// {"results":[{"label" or "title":..,"resource":..}]}; anything else gives no results.
        /// </summary>
        public static List<PickerResult> ParseResponse(string response)
        {
            List<PickerResult> results = new List<PickerResult>();
            if (string.IsNullOrEmpty(response))
            {
                return results;
            }
            JSONObject json;
            try
            {
                json = JSONObject.Parse(new StringReader(response));
            }
            catch (Exception)
            {
                return results;
            }
            IEnumerable entries = (json.Get("oslc:results") ?? json.Get("results")) as IEnumerable;
            if (entries == null)
            {
                return results;
            }
            foreach (object entry in entries)
            {
                JSONObject result = entry as JSONObject;
                if (result != null)
                {
                    results.Add(new PickerResult
                    {
                        Label = (result.Get("oslc:label") ?? result.Get("label") ?? result.Get("title")) as string,
                        URL = (result.Get("rdf:resource") ?? result.Get("resource")) as string
                    });
                }
            }
            return results;
        }

        public class PickerResult
        {
            public string Label { get; set; }
            public string URL { get; set; }
        }
    }
}
