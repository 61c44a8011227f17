/*
 * Runs a Windows CE chat client for Facebook on one form: a login and options panel, a friend list
 * on the first tab, and one tab per conversation, each created on first use. Library events
 * (FriendUpdated, GotChatMessage) are moved onto the UI thread through Invoke delegates.
 * updateFriend caches friend pictures in a thumbs folder and redraws the list, while AddMessage
 * finds or creates the friend's tab through UserTabHandler, appends the line to its history box
 * and may raise a notification. The needNotify flag is set on deactivation and Minimize and
 * cleared on activation or a Show response, and it decides whether incoming messages re-minimize
 * the window, pop a notification, or refresh and focus the chat. Credentials sit in Email and
 * Password, which getRegValues fills at construction and setRegValues copies from the boxes before
 * connect logs in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using GoogleCode.FacebookCSharp;
using Microsoft.Win32;

namespace Valnerel
{
    public class FacebookIM : Form
    {
        /// <summary>
        /// Delegate types used to re-enter updateFriend and AddMessage on the UI thread when a
        /// library event arrives on another thread.
        /// </summary>
        private delegate void UpdateFriendDelegate(FriendUpdatedEventArgs e);
        /// <summary>
        /// Built once in the constructor, so each Invoke reuses the same instance.
        /// </summary>
        private UpdateFriendDelegate updateFriendDelegate;
        private delegate void AddMessageDelegate(ChatMessageEventArgs e);
        private AddMessageDelegate addMessageDelegate;
        /// <summary>
        /// Win32 ShowWindow from the Windows CE core library, used to minimize and restore the form
        /// by handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
        /// <summary>
        /// nCmdShow values: 6 minimizes the window and 1 shows it in its normal state.
        /// </summary>
        private const int SW_MINIMIZED = 6;
        private const int SW_NORMAL = 1;
        /// <summary>
        /// The registry key under HKEY_LOCAL_MACHINE that holds the saved email, password (encrypted
        /// for the user who saved it), auto sign-in and notify flags.
        /// </summary>
        private const string regKey = "Software\\FacebookIm";
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem signInMenuItem;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.MainMenu mainMenu2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel listPanel;
        private System.Windows.Forms.Panel OptionsPanel;
        private System.Windows.Forms.TextBox EmailTextBox;
        private System.Windows.Forms.TextBox PasswordTextBox;
        private System.Windows.Forms.CheckBox RememberMeCheckBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxAutoSign;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.TextBox textBoxStatus;
        private brarilinLabel brarilinLabel1;
        private MyListView olv;
        private System.Windows.Forms.CheckBox CheckBoxNotify;
        private System.Windows.Forms.MenuItem menuItem7;
        /// <summary>
        /// Null until the first connect. Each connect attempt replaces it with a new instance that
        /// has fresh event handlers.
        /// </summary>
        private Facebook facebook;
        /// <summary>
        /// Login values that connect passes to Login. They are filled from the registry, from the
        /// boxes' LostFocus handlers and by setRegValues.
        /// </summary>
        private string Email;
        private string Password;
        /// <summary>
        /// Folder of cached friend pictures beside the executable. fetchImage reads from it and
        /// writes to it.
        /// </summary>
        private string thumbPath;
        /// <summary>
        /// At most one live notification. It is set back to null once the user responds, so the
        /// next message builds a new one.
        /// </summary>
        private Microsoft.WindowsCE.Forms.Notification notification;
        /// <summary>
        /// True while the form is not in the foreground. It starts true and is cleared by the first
        /// Activated event.
        /// </summary>
        bool needNotify = true;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. mainMenu1 (Sign In / Menu) is used on the friend-list tab and
        /// mainMenu2 (Send / Close) on chat tabs, and tabControl1_SelectedIndexChanged swaps
        /// between them. OptionsPanel starts hidden, and the code always shows it in place of the
        /// status strip panel2.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FacebookIM));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.signInMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.mainMenu2 = new System.Windows.Forms.MainMenu();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.OptionsPanel = new System.Windows.Forms.Panel();
            this.CheckBoxNotify = new System.Windows.Forms.CheckBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBoxAutoSign = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.RememberMeCheckBox = new System.Windows.Forms.CheckBox();
            this.PasswordTextBox = new System.Windows.Forms.TextBox();
            this.EmailTextBox = new System.Windows.Forms.TextBox();
            this.listPanel = new System.Windows.Forms.Panel();
            this.olv = new MyListView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.brarilinLabel1 = new brarilinLabel();
            this.textBoxStatus = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.OptionsPanel.SuspendLayout();
            this.panel3.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.signInMenuItem);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // signInMenuItem
            // 
            this.signInMenuItem.Text = "Sign In";
            this.signInMenuItem.Click += new System.EventHandler(this.signInMenuItem_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.MenuItems.Add(this.menuItem1);
            this.menuItem2.MenuItems.Add(this.menuItem6);
            this.menuItem2.MenuItems.Add(this.menuItem7);
            this.menuItem2.MenuItems.Add(this.menuItem5);
            this.menuItem2.Text = "Menu";
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Update Status";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Text = "Options";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Text = "Minimize";
            this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "Close";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(50, 50);
            // 
            // mainMenu2
            // 
            this.mainMenu2.MenuItems.Add(this.menuItem3);
            this.mainMenu2.MenuItems.Add(this.menuItem4);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "Send";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "Close";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // inputPanel1
            // 
            this.inputPanel1.EnabledChanged += new System.EventHandler(this.inputPanel1_EnabledChanged_1);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(640, 428);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(640, 428);
            this.tabControl1.TabIndex = 1;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.OptionsPanel);
            this.tabPage1.Controls.Add(this.listPanel);
            this.tabPage1.Controls.Add(this.panel2);
            this.tabPage1.Location = new System.Drawing.Point(0, 0);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(640, 405);
            this.tabPage1.Text = "////";
            this.tabPage1.GotFocus += new System.EventHandler(this.tabPage1_GotFocus_1);
            // 
            // OptionsPanel
            // 
            this.OptionsPanel.AutoScroll = true;
            this.OptionsPanel.Controls.Add(this.CheckBoxNotify);
            this.OptionsPanel.Controls.Add(this.panel3);
            this.OptionsPanel.Controls.Add(this.label4);
            this.OptionsPanel.Controls.Add(this.checkBoxAutoSign);
            this.OptionsPanel.Controls.Add(this.label2);
            this.OptionsPanel.Controls.Add(this.RememberMeCheckBox);
            this.OptionsPanel.Controls.Add(this.PasswordTextBox);
            this.OptionsPanel.Controls.Add(this.EmailTextBox);
            this.OptionsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OptionsPanel.Location = new System.Drawing.Point(0, 17);
            this.OptionsPanel.Name = "OptionsPanel";
            this.OptionsPanel.Size = new System.Drawing.Size(640, 388);
            this.OptionsPanel.Visible = false;
            this.OptionsPanel.GotFocus += new System.EventHandler(this.OptionsPanel_GotFocus);
            this.OptionsPanel.LostFocus += new System.EventHandler(this.OptionsPanel_LostFocus);
            // 
            // CheckBoxNotify
            // 
            this.CheckBoxNotify.Checked = true;
            this.CheckBoxNotify.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CheckBoxNotify.Location = new System.Drawing.Point(44, 136);
            this.CheckBoxNotify.Name = "CheckBoxNotify";
            this.CheckBoxNotify.Size = new System.Drawing.Size(151, 20);
            this.CheckBoxNotify.TabIndex = 5;
            this.CheckBoxNotify.Text = "Show Notifications";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.linkLabel1);
            this.panel3.Controls.Add(this.pictureBox2);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Location = new System.Drawing.Point(3, 161);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(218, 66);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(5, 43);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(100, 20);
            this.linkLabel1.TabIndex = 3;
            this.linkLabel1.Text = "feedback";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.linkLabel1.Click += new System.EventHandler(this.linkLabel1_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(128, 33);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(82, 25);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(0, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(192, 43);
            this.label5.Text = "My software is free, but if you liked it, please concider a donation for lunch money thru PayPal.";
            this.label5.ParentChanged += new System.EventHandler(this.label5_ParentChanged_1);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(44, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(151, 15);
            this.label4.Text = "V1.04 Beta";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // checkBoxAutoSign
            // 
            this.checkBoxAutoSign.Location = new System.Drawing.Point(44, 118);
            this.checkBoxAutoSign.Name = "checkBoxAutoSign";
            this.checkBoxAutoSign.Size = new System.Drawing.Size(151, 20);
            this.checkBoxAutoSign.TabIndex = 3;
            this.checkBoxAutoSign.Text = "Sign In Automatically";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(44, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(151, 20);
            this.label2.Text = "Facebook IM";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // RememberMeCheckBox
            // 
            this.RememberMeCheckBox.Checked = true;
            this.RememberMeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.RememberMeCheckBox.Location = new System.Drawing.Point(44, 100);
            this.RememberMeCheckBox.Name = "RememberMeCheckBox";
            this.RememberMeCheckBox.Size = new System.Drawing.Size(151, 20);
            this.RememberMeCheckBox.TabIndex = 2;
            this.RememberMeCheckBox.Text = "Remember Me";
            this.RememberMeCheckBox.CheckStateChanged += new System.EventHandler(this.RememberMeCheckBox_CheckStateChanged);
            // 
            // PasswordTextBox
            // 
            this.PasswordTextBox.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.PasswordTextBox.ForeColor = System.Drawing.SystemColors.InactiveBorder;
            this.PasswordTextBox.Location = new System.Drawing.Point(44, 75);
            this.PasswordTextBox.MaxLength = 30;
            this.PasswordTextBox.Name = "PasswordTextBox";
            this.PasswordTextBox.Size = new System.Drawing.Size(151, 23);
            this.PasswordTextBox.TabIndex = 1;
            this.PasswordTextBox.Text = "Facebook Password";
            this.PasswordTextBox.GotFocus += new System.EventHandler(this.EmailTextBox_GotFocus);
            this.PasswordTextBox.LostFocus += new System.EventHandler(this.PasswordTextBox_LostFocus);
            // 
            // EmailTextBox
            // 
            this.EmailTextBox.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.EmailTextBox.ForeColor = System.Drawing.SystemColors.InactiveBorder;
            this.EmailTextBox.Location = new System.Drawing.Point(44, 48);
            this.EmailTextBox.MaxLength = 100;
            this.EmailTextBox.Name = "EmailTextBox";
            this.EmailTextBox.Size = new System.Drawing.Size(151, 23);
            this.EmailTextBox.TabIndex = 0;
            this.EmailTextBox.Text = "Facebook Email";
            this.EmailTextBox.GotFocus += new System.EventHandler(this.EmailTextBox_GotFocus);
            this.EmailTextBox.LostFocus += new System.EventHandler(this.EmailTextBox_LostFocus);
            // 
            // listPanel
            // 
            this.listPanel.Controls.Add(this.olv);
            this.listPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listPanel.Location = new System.Drawing.Point(0, 17);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(640, 388);
            // 
            // olv
            // 
            this.olv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olv.Location = new System.Drawing.Point(0, 0);
            this.olv.Name = "olv";
            this.olv.SelectedIndex = -1;
            this.olv.Size = new System.Drawing.Size(640, 388);
            this.olv.TabIndex = 0;
            this.olv.Click += new System.EventHandler(this.olv_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            this.panel2.Controls.Add(this.brarilinLabel1);
            this.panel2.Controls.Add(this.textBoxStatus);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(640, 17);
            // 
            // brarilinLabel1
            // 
            this.brarilinLabel1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.brarilinLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.brarilinLabel1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.brarilinLabel1.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.brarilinLabel1.Location = new System.Drawing.Point(0, 0);
            this.brarilinLabel1.Name = "brarilinLabel1";
            this.brarilinLabel1.Size = new System.Drawing.Size(640, 18);
            this.brarilinLabel1.TabIndex = 8;
            this.brarilinLabel1.Text = "Offline";
            this.brarilinLabel1.Click += new System.EventHandler(this.brarilinLabel1_Click);
            // 
            // textBoxStatus
            // 
            this.textBoxStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.textBoxStatus.Location = new System.Drawing.Point(0, -4);
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.Size = new System.Drawing.Size(640, 21);
            this.textBoxStatus.TabIndex = 2;
            this.textBoxStatus.Visible = false;
            this.textBoxStatus.KeyDown += new System.Windows.Forms.KeyEventHandler(this.statusBox_KeyDown);
            this.textBoxStatus.LostFocus += new System.EventHandler(this.statusBox_LostFocus);
            // 
            // FacebookIM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 428);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "FacebookIM";
            this.Text = "Facebook IM";
            this.Deactivate += new System.EventHandler(this.FacebookIM_Deactivate);
            this.Closed += new System.EventHandler(this.FacebookIM_Closed);
            this.Activated += new System.EventHandler(this.FacebookIM_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FacebookIM_Closing);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FacebookIM_KeyUp);
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.OptionsPanel.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sets up the form, the marshaling delegates and the thumbnail folder, then loads saved
        /// settings into the controls.
        /// </summary>
        public FacebookIM()
        {
            InitializeComponent();
            // The delegates must exist before any Facebook event can arrive, because updateFriend
            // and AddMessage pass them to Invoke.
            this.addMessageDelegate = new AddMessageDelegate(this.AddMessage);
            this.updateFriendDelegate = new UpdateFriendDelegate(this.updateFriend);
            // Takes the directory part of the assembly's CodeBase and appends \thumbs, then
            // creates that folder if it is missing.
            thumbPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\thumbs";
            if (!System.IO.Directory.Exists(thumbPath))
                System.IO.Directory.CreateDirectory(thumbPath);
            
            // Has to run after InitializeComponent, because it writes saved values into the text
            // boxes and check boxes.
            getRegValues();
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Normal;
            this.ControlBox = true;
            this.MinimizeBox = true;
            this.MaximizeBox = false;
        }
        /// <summary>
        /// Opens or selects the chat tab for the friend highlighted in olv, then moves focus to
        /// that tab's input box.
        /// </summary>
        private void olv_Click(object sender, EventArgs e)
        {
            // With an empty friend list there is nothing to open.
            if (olv.Items.Length == 0)
            {
                return;
            }
            // UserTabHandler returns the friend's existing tab or adds and selects a new one.
            TabPage tabPage = UserTabHandler(olv.Items[olv.SelectedIndex]);

            if (tabPage != null)
            {
                // Selects the tab here too, because an existing tab found by UserTabHandler is not
                // selected there.
                this.tabControl1.SelectedIndex = this.tabControl1.TabPages.IndexOf(tabPage);
                
                
                foreach (Control control in tabPage.Controls)
                {
                  
                    // In a chat tab the editable TextBox is the input and the read-only one is the
                    // history.
                    if (control.GetType() == typeof(TextBox) && !((TextBox)control).ReadOnly)
                    {
                        
                        control.Focus();
                        
                    } 
                }

            }
        }

        /// <summary>
        /// Refreshes the friend list after the library reports a changed friend. A call from a
        /// worker thread is re-posted through Invoke and then returns, so the rest of the method
        /// only runs on the UI thread.
        /// </summary>
        private void updateFriend(FriendUpdatedEventArgs e)
        {
            if (olv.InvokeRequired)
            {
                this.olv.Invoke(this.updateFriendDelegate, new object[] { e });
                return;
            }
            
             
             // A picture is loaded only once per friend object. The assignment happens under a
             // lock on that friend.
             if (e.Friend.Picture == null)
            {
                lock (e.Friend)
                {
                    e.Friend.Picture = fetchImage(e.Friend);
                }
            }
            // The whole Friends collection is reassigned and repainted on every update, not just
            // the changed entry.
            this.olv.Items=this.facebook.Friends;
            this.olv.ppaint();
            // For example, an owner named Ann Lee with 42 friends shows "Online: Ann Lee (42)".
            brarilinLabel1.Text = "Online: " + this.facebook.Owner.Name + " (" + olv.Items.Length + ")";
            
           

        }

        /// <summary>
        /// Returns a friend's picture, preferring the disk cache. The cache file name is the last
        /// segment of PictureURL, so ".../pics/abc.jpg" gives "abc.jpg". On a cache miss the
        /// picture is downloaded through GetPicture and saved as JPEG under that name.
        /// </summary>
        private  System.Drawing.Image fetchImage(FriendInformation friend) {
            string filename = friend.PictureURL.Substring(friend.PictureURL.LastIndexOf('/') + 1);
            // A URL ending in '/' yields an empty name, and the cache lookup is skipped.
            if (filename.Length > 0)
            {
                try
                {
                    // The file name is passed as the search pattern. Any exception while checking
                    // or loading falls through to the download.
                    string[] s = System.IO.Directory.GetFiles(thumbPath, filename);
                    if (s.Length > 0)
                        return new Bitmap(thumbPath + "\\" + filename);
                }
                catch
                {
                }
            }
            
            // When the download returns null nothing is saved and null is returned, so Picture
            // stays null and the next update for that friend tries again.
            Image picture = this.facebook.GetPicture(friend.UserID, false);
            if (picture!=null)
              picture.Save(thumbPath+ "\\" + filename, System.Drawing.Imaging.ImageFormat.Jpeg);
            return picture;

        }
        private void tabPage1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Exceptions passed here are discarded.
        /// </summary>
        private void HandleException(Exception e)
        { }

        /// <summary>
        /// Library event, possibly raised off the UI thread. updateFriend does the marshaling.
        /// </summary>
        private void facebook_FriendUpdated(object sender, FriendUpdatedEventArgs e)
        {
            this.updateFriend(e);
        }


        /// <summary>
        /// Library event for an incoming chat line. AddMessage marshals it onto the UI thread.
        /// </summary>
        private void facebook_GotChatMessage(object sender, ChatMessageEventArgs e)
        {
            this.AddMessage(e);
        }
        private void tabPage2_Click(object sender, EventArgs e)
        {

        }
        private void Form1_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Shows an incoming message in the sender's chat tab. The tab is created, and selected, if
        /// the sender has none yet.
        /// </summary>
        private void AddMessage(ChatMessageEventArgs e)
        {
            if (this.tabControl1.InvokeRequired)
            {
                this.tabControl1.Invoke(this.addMessageDelegate, new object[] { e });
                return;
            }


            TabPage tabPage = this.UserTabHandler(e.Friend);

            // Lines are prefixed with the first word of the name, so "Ann Lee" becomes "Ann: hi".
            string firstName = e.Friend.Name;
            int space = firstName.IndexOf(' ');
            if (space >= 0)
                firstName = firstName.Substring(0, space);

            // Only the first read-only TextBox, the history box, receives the line, and notify
            // runs at most once per message.
            for (int i = 0; i < tabPage.Controls.Count; i++)
            {

                if (tabPage.Controls[i].GetType() == typeof(TextBox) && ((TextBox)tabPage.Controls[i]).ReadOnly)
                {
                    this.insert2box((TextBox)tabPage.Controls[i], firstName + ": " + e.Text);
                    notify(e);
                    break;
                }

            }

        }

        /// <summary>
        /// Only the Explanation is written to the console, and only when Details is present. Other
        /// failures are dropped.
        /// </summary>
        private void facebook_ExceptionOccured(object sender, ExceptionEventArgs e)
        {

            if (e.Details != null)
            {
                Console.WriteLine(e.Explanation);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            connect();
        }

        /// <summary>
        /// OptionsPanel and the status strip panel2 are kept in opposite visibility.
        /// </summary>
        private void switchOptionsPanel()
        {
            if (this.OptionsPanel.Visible)
            {
                this.OptionsPanel.Visible = false;
                this.panel2.Visible = true;
            }
            else
            {
                this.panel2.Visible = false;
                this.OptionsPanel.Visible = true;
            }
        }

        /// <summary>
        /// Logs in with the current Email and Password and shows the friend list. It does nothing
        /// while already connected.
        /// </summary>
        public void connect()
        {
            if (this.facebook != null)
            {
                if (this.facebook.ConnectedToWebsite)
                    return;
            }

            // Without an '@' in the email box, the options panel is shown so the user can enter
            // credentials, and no login is tried.
            if (!this.EmailTextBox.Text.Contains("@"))
            {
                this.OptionsPanel.Visible = true;
                this.panel2.Visible = false;
                return;
            }

            this.OptionsPanel.Visible = false;
            this.panel2.Visible = true;

            // Sign In is disabled during the blocking Login call. DoEvents lets "Connecting..."
            // paint before the UI stalls.
            this.signInMenuItem.Enabled = false;
            brarilinLabel1.Text = "Connecting...";
            Application.DoEvents();
            // Handlers are attached before Login, so events raised during or right after login are
            // caught.
            this.facebook = new Facebook();
            this.facebook.ExceptionOccured += new EventHandler<ExceptionEventArgs>(facebook_ExceptionOccured);
            this.facebook.GotChatMessage += new EventHandler<ChatMessageEventArgs>(facebook_GotChatMessage);
            this.facebook.FriendUpdated += new EventHandler<FriendUpdatedEventArgs>(facebook_FriendUpdated);
            // Reads the fields, not the boxes, so setRegValues or the LostFocus handlers must have
            // copied the boxes first. A null result means the login failed.
            OwnerInformation info = this.facebook.Login(Email, Password);

            if (info == null)
            {
                brarilinLabel1.Text = "Connection Failed.";
                this.signInMenuItem.Enabled = true;
                return;
            }

            brarilinLabel1.Text = "Online: Fetching Friends...";
            // signInMenuItem_Click checks for this text to decide between logging out and
            // connecting.
            this.signInMenuItem.Text = "Disconnect";
            // The first list comes from Friends right after login. Later FriendUpdated events
            // refresh it.
            this.olv.Items = (this.facebook.Friends);
            this.signInMenuItem.Enabled = true;
        }
        private void button2_Click(object sender, EventArgs e)
        {

        }

        private void timer1_Tick(object sender, EventArgs e)
        {

        }

        private void listView1_GotFocus(object sender, EventArgs e)
        {
        }

        private void listView1_LostFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Acts as Sign In or Disconnect depending on the menu text. If the user declines the
        /// disconnect prompt, control falls through to setRegValues and connect, and connect
        /// returns at once while still connected.
        /// </summary>
        private void signInMenuItem_Click(object sender, EventArgs e)
        {
            if (signInMenuItem.Text.Contains("Disconnect"))
            {
                if (MessageBox.Show("Disconnect From Facebook?", "FacebookIM", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    this.facebook.Logout();
                    this.olv.ppaint();
                    signInMenuItem.Text = "Sign In";
                    brarilinLabel1.Text = "Offline";
                    return;
                }
            }
            // Copies the boxes into Email and Password, which connect reads.
            setRegValues();
            connect();
        }

        private void tabControl1_GotFocus(object sender, EventArgs e)
        {

        }

        private void tabControl1_LostFocus(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Toggles between the options panel and the status strip. Settings are saved when leaving
        /// the options panel.
        /// </summary>
        private void menuItem6_Click(object sender, EventArgs e)
        {
            if (this.OptionsPanel.Visible)
            {
                setRegValues();
            }
            this.panel2.Visible = !(this.panel2.Visible);
            this.OptionsPanel.Visible = !(this.OptionsPanel.Visible);
        }

        /// <summary>
        /// Returns the chat tab for a friend, creating it if needed. Tabs are matched by the
        /// FriendInformation stored in Tag.
        /// </summary>
        private TabPage UserTabHandler(FriendInformation friend)
        {
            foreach (TabPage tabPage in this.tabControl1.TabPages)
            {
                // A tab for the same UserID but a different FriendInformation instance adopts the
                // new object. Its header label is updated, and repainted only while the window is
                // active.
                if (tabPage.Tag != null && ((FriendInformation)tabPage.Tag).UserID == friend.UserID && tabPage.Tag != friend)
                {
                    tabPage.Tag = friend;
                    foreach (Control control in tabPage.Controls)
                    {
                        if (control.GetType() == typeof(brarilinLabel))
                        {
                            ((brarilinLabel)control).Friend = friend;
                            if (this.needNotify)
                                break;
                            ((brarilinLabel)control).Refresh();
                            break;
                        }
                    }
                }
                if (tabPage.Tag == friend)
                {
                    // On a tab that isn't selected and has unread messages, the title shows the
                    // count, for example "Ann Lee (3)". Otherwise the count is reset to 0.
                    if (this.tabControl1.SelectedIndex != this.tabControl1.TabPages.IndexOf(tabPage) && friend.msgCount > 0)
                    {

                        tabPage.Text = friend.Name + " (" + friend.msgCount + ")";
                    }
                    else
                    {
                        friend.msgCount = 0;
                    }
                    return tabPage;
                }
            }
            // New tab layout, in Controls order: a read-only multiline history box that fills the
            // tab, a 54-pixel header label at the top, and an editable input box at the bottom.
            // Other handlers rely on this order and on ReadOnly to find each part.
            TabPage tp = new TabPage();
            tp.Text = friend.Name;
            friend.msgCount = 0;
            tp.Tag = friend;

            TextBox chatBox = new TextBox();
            chatBox.Multiline = true;
            chatBox.ScrollBars = ScrollBars.Vertical;
            chatBox.BackColor = System.Drawing.Color.White;
            chatBox.Text = "";
            chatBox.ReadOnly = true;
            chatBox.Parent = tp;
            chatBox.Dock = DockStyle.Fill;



            brarilinLabel frPanel = new brarilinLabel(friend);
            frPanel.Height = 54;
            frPanel.BackColor = Color.Black;

            frPanel.Parent = tp;
            frPanel.Dock = DockStyle.Top;

            chatBox = new TextBox();
            chatBox.Text = "";
            chatBox.Parent = tp;
            chatBox.Dock = DockStyle.Bottom;
            chatBox.GotFocus += new EventHandler(tb_GotFocus);
            chatBox.LostFocus += new EventHandler(tb_LostFocus);
            chatBox.KeyUp += new KeyEventHandler(this.tb_KeyUp);
            // The new tab is selected immediately, which runs tabControl1_SelectedIndexChanged.
            this.tabControl1.TabPages.Add(tp);
            TabSelect(tp);
            return tp;
        }

        /// <summary>
        /// Enter in a chat input box sends its text.
        /// </summary>
        private void tb_KeyUp(object sender, KeyEventArgs e)
        {

            switch (e.KeyCode)
            {


                case Keys.Enter:
                    sendClick();

                    break;

            }

        }

        private void tpp_GotFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Selects the given tab, which raises SelectedIndexChanged.
        /// </summary>
        private void TabSelect(TabPage _tp)
        {
            tabControl1.SelectedIndex = tabControl1.TabPages.IndexOf(_tp);
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void tabPage1_GotFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Goes back to the friend list, then closes the chat tab by disposing it. Disposing the
        /// selected tab first would leave the TabControl's selection past its last tab while Mono
        /// moves the focus out of it.
        /// </summary>
        private void menuItem4_Click(object sender, EventArgs e)
        {
            TabPage chat = tabControl1.TabPages[tabControl1.SelectedIndex];
            tabControl1.SelectedIndex = 0;
            chat.Dispose();
        }

        /// <summary>
        /// Index 0 is the friend list and gets mainMenu1. Any other index is a chat tab and gets
        /// mainMenu2.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (tabControl1.SelectedIndex == 0)
            {
                this.Menu = this.mainMenu1;
                return;
            }


            TabPage tp = tabControl1.TabPages[tabControl1.SelectedIndex];
            FriendInformation fi = (FriendInformation)tp.Tag;



            // Resets the title to the plain name and clears the unread count, dropping a suffix
            // such as " (3)".
            tp.Text = "";

            if (fi != null)
            {
                tp.Text = fi.Name;
                fi.msgCount = 0;

            }
            this.Menu = this.mainMenu2;



            // The header comes before the input in Controls, so it is refreshed before the loop
            // stops at the input. Both the refresh and the focus happen only while the window is
            // active.
            foreach (Control control in tp.Controls)
            {
                if (control.GetType() == typeof(brarilinLabel) && !needNotify)
                {
                    control.Refresh();
                }
                if (control.GetType() == typeof(TextBox) && !((TextBox)control).ReadOnly)
                {
                    if (!needNotify)
                        control.Focus();
                    break;
                }
            }
        }
        /// <summary>
        /// Sends the selected tab's input text to the friend in its Tag. Both callers, the Send
        /// menu and Enter in an input box, act on chat tabs.
        /// </summary>
        private void sendClick()
        {
            TabPage tp = tabControl1.TabPages[tabControl1.SelectedIndex];
            if (tp == null)
                return;

            TextBox inputBox = null;
            TextBox historyBox = null;

            // The input box and the history box are told apart by ReadOnly.
            foreach (Control control in tp.Controls)
            {
                if (control.GetType() == typeof(TextBox))
                {
                    if (!((TextBox)control).ReadOnly)
                    {
                        inputBox = ((TextBox)control);
                    }
                    else
                    {
                        historyBox = ((TextBox)control);
                    }
                }
            }


            if (inputBox != null && inputBox.Text.Length > 0)
            {

                // A send failure goes to HandleException. The message is not echoed and stays in
                // the input.
                try
                {
                    this.facebook.SendChatMessage(((FriendInformation)tp.Tag).UserID, inputBox.Text);
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                    return;
                }
                // The line is echoed as "Me: ..." only after SendChatMessage returns.
                if (historyBox != null)
                {
                    this.insert2box(historyBox, "Me: " + inputBox.Text);
                }
                inputBox.Text = "";
            }
        }

        private void menuItem3_Click(object sender, EventArgs e)
        {
            sendClick();
        }
        /// <summary>
        /// Appends a timestamped line, for example "[10:42] Ann: hi", with CRLF between lines.
        /// While needNotify is true, the window is minimized again.
        /// </summary>
        private void insert2box(TextBox chatBox, string msg)
        {
            if (chatBox.Text.Length > 0)
            {
                chatBox.Text += "\r\n";
            }
            chatBox.Text += "[" + DateTime.Now.ToShortTimeString() + "] " + msg;
            if (needNotify)
                Minimize();
            // Moving the caret to the end lets ScrollToCaret bring the newest line into view.
            chatBox.SelectionStart = chatBox.Text.Length;
            chatBox.ScrollToCaret();
        }
        private void inputPanel1_EnabledChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Raising the soft keyboard triggers inputPanel1_EnabledChanged_1, which resizes the
        /// layout.
        /// </summary>
        private void tb_GotFocus(object sender, EventArgs e)
        {
            inputPanel1.Enabled = true;
        }

        private void tb_LostFocus(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// While the soft keyboard is up, panel1 is undocked and shrunk to VisibleDesktop so the
        /// tabs stay above the keyboard, and the selected tab can scroll. When it goes away, panel1
        /// fills the form again.
        /// </summary>
        private void inputPanel1_EnabledChanged_1(object sender, EventArgs e)
        {

            if (inputPanel1.Enabled)
            {

                this.panel1.Dock = DockStyle.None;
                this.tabControl1.TabPages[this.tabControl1.SelectedIndex].AutoScroll = true;
                this.panel1.Size = inputPanel1.VisibleDesktop.Size;
            }
            else
            {
                this.panel1.Dock = DockStyle.Fill;
            }

        }

        private void tabControl1_GotFocus_1(object sender, EventArgs e)
        {

        }

        private void listView1_SelectedIndexChanged_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the donation page through the shell.
        /// </summary>
        private void donate()
        {
            System.Diagnostics.Process.Start("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID", "");
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            donate();
        }

        /// <summary>
        /// Shared GotFocus handler for both login boxes. A non-black text colour marks placeholder
        /// text. On the first focus the placeholder is cleared and the colour set to black, and the
        /// password box, found by "Password" in its text, gets '*' masking. Later focus events
        /// leave real input alone.
        /// </summary>
        private void EmailTextBox_GotFocus(object sender, EventArgs e)
        {
            if (((TextBox)sender).ForeColor != Color.Black)
            {
                if (((TextBox)sender).Text.Contains("Password"))
                {
                    ((TextBox)sender).PasswordChar = '*';
                }
                ((TextBox)sender).Text = "";
                ((TextBox)sender).ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Loads saved settings. CreateSubKey creates the key when it is absent. Empty saved
        /// credentials, and a password that can't be decrypted, leave the placeholders in place.
        /// </summary>
        private void getRegValues()
        {
            // CreateSubKey opens the key, or creates it on first run.
            RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(regKey);

            if (key != null)
            {
                object value = key.GetValue("email");
                if (value != null)
                {
                    if (value.ToString().Length > 0)
                    {
                        this.EmailTextBox.Text = value.ToString();
                        this.EmailTextBox.ForeColor = Color.Black;
                        this.Email = value.ToString();
                    }
                }
                value = key.GetValue("pass");
                if (value != null)
                {
                    // Decryption yields "" for a blank or unreadable value, which the length check
                    // below then skips.
                    value = unprotect(value.ToString());
                    if (value.ToString().Length > 0)
                    {
                        this.PasswordTextBox.PasswordChar = '*';
                        this.PasswordTextBox.Text = value.ToString();
                        this.PasswordTextBox.ForeColor = Color.Black;
                        this.Password = value.ToString();
                    }
                }
                value = key.GetValue("auto");
                if (value != null)
                {
                    // These values are written by setRegValues from the check boxes.
                    this.checkBoxAutoSign.Checked = Boolean.Parse(value.ToString());
                }
                value = key.GetValue("notify");
                if (value != null)
                {
                    this.CheckBoxNotify.Checked = Boolean.Parse(value.ToString());
                }
                key.Close();
            }

        }

        /// <summary>
        /// Decrypts a password that setRegValues saved. A blank one, or one that can't be decrypted
        /// (saved as plain text by an earlier version, or by another user), gives "".
        /// </summary>
        private static string unprotect(string saved)
        {
            try
            {
                return saved.Length == 0 ? "" : Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(saved), null, DataProtectionScope.CurrentUser));
            }
            catch (FormatException)
            {
                return "";
            }
            catch (CryptographicException)
            {
                return "";
            }
        }

        /// <summary>
        /// Copies the login boxes into Email and Password, then saves them only when Remember Me is
        /// checked, the password encrypted for the current user. Otherwise the saved values are
        /// blanked.
        /// </summary>
        private void setRegValues()
        {
            // Copied before the registry write, so connect sees the current input even when
            // Remember Me is off.
            this.Email = this.EmailTextBox.Text;
            this.Password = this.PasswordTextBox.Text;
            RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(regKey);
            if (key != null)
            {
                if (this.RememberMeCheckBox.Checked)
                {
                    // Encrypts with DataProtectionScope.CurrentUser and stores Base64, so the
                    // REG_SZ value holds only text.
                    key.SetValue("pass", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(this.PasswordTextBox.Text), null, DataProtectionScope.CurrentUser)), RegistryValueKind.String);
                    key.SetValue("email", this.EmailTextBox.Text, RegistryValueKind.String);

                }
                else
                {
                    key.SetValue("pass", "", RegistryValueKind.String);
                    key.SetValue("email", "", RegistryValueKind.String);

                }
                // The notify and auto sign-in flags are saved whatever Remember Me says.
                key.SetValue("notify", this.CheckBoxNotify.Checked);
                key.SetValue("auto", this.checkBoxAutoSign.Checked);
                key.Close();

            }

        }

        /// <summary>
        /// Keeps Password in step with the box when focus leaves it.
        /// </summary>
        private void PasswordTextBox_LostFocus(object sender, EventArgs e)
        {
            this.Password = this.PasswordTextBox.Text;
        }

        /// <summary>
        /// Keeps Email in step with the box when focus leaves it.
        /// </summary>
        private void EmailTextBox_LostFocus(object sender, EventArgs e)
        {
            this.Email = this.EmailTextBox.Text;
        }

        /// <summary>
        /// Auto sign-in depends on Remember Me. Unchecking Remember Me clears and disables the auto
        /// sign-in box, and checking it re-enables the box without ticking it.
        /// </summary>
        private void RememberMeCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            if (!this.RememberMeCheckBox.Checked)
            {
                this.checkBoxAutoSign.Checked = false;
                this.checkBoxAutoSign.Enabled = false;
            }
            else
            {
                this.checkBoxAutoSign.Enabled = true;
            }

        }

        private void OptionsPanel_LostFocus(object sender, EventArgs e)
        {

        }

        private void Form1_Load_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs on each activation. It clears needNotify, then either shows the options panel or
        /// signs in automatically. With facebook still null, as before the first connect, the
        /// options panel is shown and no automatic sign-in is tried.
        /// </summary>
        private void FacebookIM_Activated(object sender, EventArgs e)
        {
            needNotify = false;
            Application.DoEvents();
            if (this.facebook == null)
            {
                this.panel2.Visible = false;
                this.OptionsPanel.Visible = true;
                return;
            }

            if (!this.facebook.ConnectedToWebsite)
            {

                // An automatic sign-in needs the auto box checked and a non-empty email and
                // password.
                if (this.checkBoxAutoSign.Checked && this.Email.Length > 0 && this.Password.Length > 0)
                {
                    this.connect();
                }
                else
                {
                    this.panel2.Visible = false;
                    this.OptionsPanel.Visible = true;
                    return;
                }

            }
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            donate();
        }

        private void label5_ParentChanged(object sender, EventArgs e)
        {
            donate();
        }

        private void panel3_GotFocus(object sender, EventArgs e)
        {

        }

        private void OptionsPanel_GotFocus(object sender, EventArgs e)
        {

        }

        private void tabPage1_GotFocus_1(object sender, EventArgs e)
        {

        }

        private void linkLabel1_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("mailto:feedback@mail.example", "");
        }

        /// <summary>
        /// Logs out, if a session object exists, and saves settings when the form is closing.
        /// </summary>
        private void FacebookIM_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.facebook != null)
            {
                this.facebook.Logout();

            }
            setRegValues();
        }

        private void button1_Click_2(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Close menu item: logs out, saves settings and exits.
        /// </summary>
        private void menuItem5_Click(object sender, EventArgs e)
        {
            closeFacebookIM();

        }

        /// <summary>
        /// Toggles the status editor. It opens only when logged in with a known owner, prefilled
        /// with the current status. panel2 grows by the box height here and shrinks back in
        /// statusBox_LostFocus.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            if (this.textBoxStatus.Visible)
            {
                this.textBoxStatus.Visible = false;
                return;
            }


            if (this.facebook == null)
                return;

            if (facebook.Owner == null)
                return;

            this.textBoxStatus.Visible = true;
            this.panel2.Height += this.textBoxStatus.Height;
            this.textBoxStatus.Text = this.facebook.Owner.StatusText;
            this.inputPanel1.Enabled = true;

            // Clearing the list selection leaves Up/Down with no highlighted friend while the
            // status is edited.
            this.olv.SelectedIndex = -1;
            olv.Invalidate();
            this.textBoxStatus.Focus();
        }

        /// <summary>
        /// Enter posts the box's text as the new status and hides the box. Handled stops further
        /// processing of the key.
        /// </summary>
        private void statusBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    this.facebook.SetStatusText(((TextBox)sender).Text);
                    this.textBoxStatus.Visible = false;
                    e.Handled = true;
                    break;
            }


        }

        /// <summary>
        /// Undoes the height added to panel2 in menuItem1_Click.
        /// </summary>
        private void statusBox_LostFocus(object sender, EventArgs e)
        {
            this.textBoxStatus.Visible = false;
            this.panel2.Height -= this.textBoxStatus.Height;

        }

        private void statusBox_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:

                    e.Handled = true;
                    break;
            }
        }
        /// <summary>
        /// The height is read before Dispose, then removed from panel2.
        /// </summary>
        private void disposeStatusBox(TextBox statusBox)
        {
            int height = statusBox.Height;
            statusBox.Dispose();
            this.panel2.Height -= height;



        }

        /// <summary>
        /// Keyboard navigation, seen from child controls as well because KeyPreview is on. Left and
        /// Right move between tabs within range. Up and Down move the list selection within 0 to
        /// Length-1, so with 5 friends Down at index 4 stays at 4. Enter on the list tab with a
        /// selection opens that chat through olv.clicked.
        /// </summary>
        private void FacebookIM_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                    if (tabControl1.SelectedIndex > 0)
                        tabControl1.SelectedIndex -= 1;
                    break;
                case Keys.Right:
                    if (tabControl1.SelectedIndex < tabControl1.TabPages.Count - 1)
                        tabControl1.SelectedIndex += 1;
                    break;
                case Keys.Up:
                    if (this.olv.SelectedIndex > 0)
                    {
                        this.olv.SelectedIndex -= 1;
                        this.olv.Invalidate();
                        this.olv.EnsureVisible(this.olv.SelectedIndex);
                    }
                    break;
                case Keys.Down:
                    if (this.olv.SelectedIndex < this.olv.Items.Length - 1)
                    {
                        this.olv.SelectedIndex += 1;
                        olv.Invalidate();
                        this.olv.EnsureVisible(this.olv.SelectedIndex);
                    }
                    break;
                case Keys.Enter:

                    if (this.tabControl1.SelectedIndex == 0 && olv.SelectedIndex > -1)
                    {

                        this.olv.clicked(e);

                    }
                    break;
                default:
                    e.Handled = false; break;

            }
        }

        /// <summary>
        /// Logs out if a session exists, saves settings and ends the application.
        /// </summary>
        private void closeFacebookIM()
        {
            if (this.facebook != null)
            {
                this.facebook.Logout();

            }
            setRegValues();
            Application.Exit();
        }

        private void brarilinLabel1_Click(object sender, EventArgs e)
        {
            donate();
        }

        /// <summary>
        /// Shows a notification for an incoming message, but only while the window is inactive and
        /// Show Notifications is checked. While one is still up, its text is replaced with a
        /// generic waiting-messages line, so several messages share one notification.
        /// </summary>
        private void notify(ChatMessageEventArgs e)
        {
            if (!needNotify || !CheckBoxNotify.Checked)
            {
                return;
            }
            if (notification != null)
            {
                notification.Text = "<html><body><p>You Have New Messages Waiting On FacebookIM<p/><p align=right><input type=button name=OK value='Show'> <input type=button name='Cancel' value='Cancel'></p></body></html>";
                return;
            }
            this.notification = new Microsoft.WindowsCE.Forms.Notification();
            this.notification.Caption = "FacebookIM";
            // The sender's name and the message text are HTML-encoded before going into the
            // notification's HTML body.
            notification.Text = "<html><body><p>" + HtmlEncode(e.Friend.Name) + ": " + HtmlEncode(e.Text) + "<p/><p align=right><input type=button name=OK value='Show'> <input type=button name='Cancel' value='Cancel'></p></body></html>";
            notification.Icon = new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Valnerel.favicon.ico"));
            // The notification stays on screen for 20 seconds at first.
            notification.InitialDuration = 20;
            notification.ResponseSubmitted += new Microsoft.WindowsCE.Forms.ResponseSubmittedEventHandler(notify_ResponseSubmitted);
            notification.Visible = true;
        }

        /// <summary>
        /// Escapes the five HTML special characters, '&amp;' first so entities added later are not
        /// escaped again. "a&lt;b &amp; c" becomes "a&amp;lt;b &amp;amp; c", and null becomes "".
        /// </summary>
        private static string HtmlEncode(string text)
        {
            if (text == null)
                return "";
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
        }

        /// <summary>
        /// Restores the window when the response is "Show" or "OK". Any response disposes the
        /// notification and clears the field, so the next message creates a new one.
        /// </summary>
        private void notify_ResponseSubmitted(object sender, Microsoft.WindowsCE.Forms.ResponseSubmittedEventArgs e)
        {
            if (e.Response == "Show" || e.Response == "OK")
            {
                needNotify = false;
                this.WindowState = FormWindowState.Normal;
                ShowWindow(this.Handle, SW_NORMAL);
            }
            notification.Dispose();
            notification = null;
        }

        /// <summary>
        /// From now on incoming messages notify and re-minimize instead of focusing the chat.
        /// </summary>
        private void FacebookIM_Deactivate(object sender, EventArgs e)
        {
            this.needNotify = true;

        }

        private void FacebookIM_Closed(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void menuItem7_Click(object sender, EventArgs e)
        {
            Minimize();
        }

        /// <summary>
        /// Minimizes through ShowWindow and sets needNotify. insert2box calls this while needNotify
        /// is true, keeping the window minimized as messages arrive.
        /// </summary>
        private void Minimize()
        {
            ShowWindow(this.Handle, SW_MINIMIZED);
            this.needNotify = true;
        }

        private void label5_ParentChanged_1(object sender, EventArgs e)
        {

        }
    }
}
