using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GoogleCode.FacebookCSharp;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Valnerel.Tests
{
    /// <summary>
    /// Starts the form as Program does, on a copy of the sample account store in a temporary
    /// folder and on a registry of its own, and drives it as a person would.
    /// </summary>
    public abstract class FormTest : IDisposable
    {
        protected readonly string Store;
        protected FacebookIM Form;

        static FormTest()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "FacebookIM.Tests.registry"));
        }

        protected FormTest()
        {
            this.Store = Path.Combine(Path.GetTempPath(), "FacebookIM.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Store);
            foreach (string file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(FormTest).Assembly.Location), "facebook")))
            {
                File.Copy(file, Path.Combine(this.Store, Path.GetFileName(file)));
            }
            Environment.SetEnvironmentVariable("FACEBOOK_STORE", this.Store);
            Registry.LocalMachine.DeleteSubKeyTree("Software\\FacebookIm", false);
        }

        protected void Start()
        {
            if (this.Form != null)
            {
                this.Form.Dispose();
            }
            this.Form = new FacebookIM();
            this.Form.Show();
            Application.DoEvents();
        }

        protected T Find<T>(string name) where T : Control
        {
            return (T)this.Form.Controls.Find(name, true)[0];
        }

        protected MenuItem MenuItem(params string[] path)
        {
            Menu menu = this.Form.Menu;
            foreach (string text in path)
            {
                menu = menu.MenuItems.Cast<MenuItem>().First(item => item.Text == text);
            }
            return (MenuItem)menu;
        }

        /// <summary>
        /// Raises a control's event through its protected On method, as the window system would.
        /// </summary>
        protected static void Raise(Control control, string onMethod, EventArgs e)
        {
            control.GetType().GetMethod(onMethod, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        protected void Key(Keys key)
        {
            Raise(this.Form, "OnKeyUp", new KeyEventArgs(key));
        }

        /// <summary>
        /// A mouse click on the friend list at height y.
        /// </summary>
        protected void Press(int y)
        {
            MyListView list = this.Find<MyListView>("olv");
            Raise(list, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, y, 0));
            Raise(list, "OnClick", EventArgs.Empty);
        }

        protected void Until(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition(), "timed out");
        }

        protected Facebook Facebook
        {
            get
            {
                return (Facebook)typeof(FacebookIM).GetField("facebook", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this.Form);
            }
        }

        /// <summary>
        /// Starts the form, activates it and signs in from the options panel.
        /// </summary>
        protected void BeginSignIn(string email, string password)
        {
            this.Start();
            Raise(this.Form, "OnActivated", EventArgs.Empty);
            this.Find<TextBox>("EmailTextBox").Text = email;
            this.Find<TextBox>("PasswordTextBox").Text = password;
            this.MenuItem("Sign In").PerformClick();
        }

        /// <summary>
        /// Signs in and waits for the friend list.
        /// </summary>
        protected void SignIn(string email, string password)
        {
            this.BeginSignIn(email, password);
            this.Until(() => this.Find<MyListView>("olv").Items.All(friend => friend.Picture != null || friend.PictureURL == "") && this.Find<brarilinLabel>("brarilinLabel1").Text.EndsWith(")"));
        }

        /// <summary>
        /// Checks that the control paints Bob's solid-colour picture at its top left.
        /// </summary>
        protected void AssertPaintsBobsPicture(Control control)
        {
            using (Bitmap painted = new Bitmap(control.Width, control.Height))
            using (Bitmap picture = new Bitmap(Path.Combine(this.Store, "bob.png")))
            {
                control.DrawToBitmap(painted, new Rectangle(Point.Empty, control.Size));
                Assert.Equal(picture.GetPixel(0, 0).ToArgb(), painted.GetPixel(20, 20).ToArgb());
            }
        }

        /// <summary>
        /// Appends a message to an account's inbox, as another running copy would send it.
        /// </summary>
        protected void Send(string fromId, string toId, string text)
        {
            Directory.CreateDirectory(Path.Combine(this.Store, "inbox"));
            File.AppendAllText(Path.Combine(this.Store, "inbox", toId + ".txt"), fromId + "\t" + text + "\n");
        }

        protected TabPage Tab(string userId)
        {
            return this.Find<TabControl>("tabControl1").TabPages.Cast<TabPage>().FirstOrDefault(tab => tab.Tag != null && ((FriendInformation)tab.Tag).UserID == userId);
        }

        /// <summary>
        /// A chat tab's history box (read-only) or input box.
        /// </summary>
        protected static TextBox ChatBox(TabPage tab, bool history)
        {
            return tab.Controls.OfType<TextBox>().First(box => box.ReadOnly == history);
        }

        /// <summary>
        /// The open notification bubble, or null.
        /// </summary>
        protected static Form Bubble()
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "FacebookIM" && form.Visible);
        }

        public void Dispose()
        {
            if (this.Form != null && !this.Form.IsDisposed)
            {
                this.Form.Close();
                this.Form.Dispose();
            }
            Form bubble;
            while ((bubble = Bubble()) != null)
            {
                bubble.Dispose();
            }
            Application.DoEvents();
            Directory.Delete(this.Store, true);
        }
    }
}
