// Stands in for the device's soft input panel (the on-screen keyboard) of Microsoft.WindowsCE.Forms.
// The device ran the program full screen, so the screen here is the program's main window's client
// area, and the keyboard, while enabled, an 80 px strip at its bottom. Nothing is drawn for it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        /// <summary>
        /// The height of the keyboard strip.
        /// </summary>
        private const int KeyboardHeight = 80;
        private bool enabled;

        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public event EventHandler EnabledChanged;

        /// <summary>
        /// Whether the keyboard is up. Setting it to a new value raises EnabledChanged.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                if (this.enabled == value)
                {
                    return;
                }
                this.enabled = value;
                if (this.EnabledChanged != null)
                {
                    this.EnabledChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The part of the screen that the keyboard leaves free.
        /// </summary>
        public Rectangle VisibleDesktop
        {
            get
            {
                Rectangle screen = Application.OpenForms.Count > 0 ? Application.OpenForms[0].ClientRectangle : Screen.PrimaryScreen.Bounds;
                if (this.enabled)
                {
                    screen.Height = Math.Max(0, screen.Height - KeyboardHeight);
                }
                return screen;
            }
        }
    }
}
