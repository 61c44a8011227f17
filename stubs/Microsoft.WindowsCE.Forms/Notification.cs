// Stands in for the device's notification bubble of Microsoft.WindowsCE.Forms. The device showed
// Text as HTML; here a small top-most window shows it as plain text, with a button for each
// <input type=button name=N value=V> in it, labelled V, whose click submits the response N.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class Notification : Component
    {
        private static readonly Regex Tag = new Regex("<[^>]*>");
        private static readonly Regex Input = new Regex("<input\\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex Attribute = new Regex("(\\w+)\\s*=\\s*(?:'([^']*)'|\"([^\"]*)\"|([^\\s'\">]+))");
        private string text = "";
        private Form window;
        private Label message;
        private FlowLayoutPanel buttons;

        public event ResponseSubmittedEventHandler ResponseSubmitted;

        public string Caption { get; set; }

        /// <summary>
        /// Kept only: the stand-in's window shows no icon.
        /// </summary>
        public Icon Icon { get; set; }

        /// <summary>
        /// Kept only: the stand-in's window stays until it is answered or disposed.
        /// </summary>
        public int InitialDuration { get; set; }

        /// <summary>
        /// The bubble's HTML. Setting it while the bubble shows updates it.
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value ?? "";
                if (this.window != null)
                {
                    this.Fill();
                }
            }
        }

        public bool Visible
        {
            get
            {
                return this.window != null && this.window.Visible;
            }
            set
            {
                if (value && this.window == null)
                {
                    this.window = new Form();
                    this.window.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                    this.window.ShowInTaskbar = false;
                    this.window.TopMost = true;
                    this.window.ClientSize = new Size(240, 100);
                    this.message = new Label();
                    this.message.Dock = DockStyle.Fill;
                    this.message.UseMnemonic = false;
                    this.buttons = new FlowLayoutPanel();
                    this.buttons.Dock = DockStyle.Bottom;
                    this.buttons.FlowDirection = FlowDirection.RightToLeft;
                    this.buttons.Height = 32;
                    this.window.Controls.Add(this.message);
                    this.window.Controls.Add(this.buttons);
                    this.Fill();
                }
                if (this.window != null)
                {
                    this.window.Visible = value;
                }
            }
        }

        /// <summary>
        /// Shows Caption as the title, Text without its tags and with its entities decoded, and
        /// the buttons of its input tags.
        /// </summary>
        private void Fill()
        {
            this.window.Text = this.Caption;
            string plain = Tag.Replace(this.text, " ");
            this.message.Text = WebUtility.HtmlDecode(Regex.Replace(plain, "\\s+", " ").Trim());
            this.buttons.Controls.Clear();
            foreach (Match input in Input.Matches(this.text))
            {
                string type = "", name = "", label = "";
                foreach (Match attribute in Attribute.Matches(input.Value))
                {
                    string value = attribute.Groups[2].Value + attribute.Groups[3].Value + attribute.Groups[4].Value;
                    switch (attribute.Groups[1].Value.ToLowerInvariant())
                    {
                        case "type": type = value; break;
                        case "name": name = value; break;
                        case "value": label = value; break;
                    }
                }
                if (!type.Equals("button", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                Button button = new Button();
                button.Name = name;
                button.Text = label;
                button.Click += delegate
                {
                    if (this.ResponseSubmitted != null)
                    {
                        this.ResponseSubmitted(this, new ResponseSubmittedEventArgs(name));
                    }
                };
                this.buttons.Controls.Add(button);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.window != null)
            {
                this.window.Dispose();
                this.window = null;
            }
            base.Dispose(disposing);
        }
    }
}
