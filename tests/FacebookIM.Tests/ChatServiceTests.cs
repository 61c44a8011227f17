/*
 * Drives the chat form end to end against the file-based account store, checking both what the
 * window shows and what lands in users.txt and the inbox files. Each test acts through menu items,
 * text boxes and raised key events. Where results come from the polling thread a tick later, it
 * waits with Until. The expectations rest on the store's accounts: Ann is id 1 with friends 2 and
 * 3, who are Bob Stone and Cy Park in that order.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Valnerel.Tests
{
    public class ChatServiceTests : FormTest
    {
        [Fact]
        public void SignInShowsTheFriendsWithTheirPictures()
        {
            this.BeginSignIn("ann@example.com", "ann123");
            brarilinLabel header = this.Find<brarilinLabel>("brarilinLabel1");
            // Read straight after signing in, before the first poll tick announces the friends, so
            // the header still shows the fetching text.
            Assert.Equal("Online: Fetching Friends...", header.Text);

            // Friends arrive only with the first poll tick, about a second after Login, so this
            // has to wait.
            this.Until(() => header.Text == "Online: Ann Lee (2)");
            MyListView list = this.Find<MyListView>("olv");
            // Pictures are filled in after the list, so the test waits for Bob's before checking
            // Cy's.
            this.Until(() => list.Items[0].Picture != null);
            Assert.Equal(new[] { "Bob Stone", "Cy Park" }, list.Items.Select(friend => friend.Name));
            Assert.Null(list.Items[1].Picture);
            this.AssertPaintsBobsPicture(list);
            Assert.Equal("Disconnect", this.Form.Menu.MenuItems[0].Text);
        }

        [Fact]
        public void HarmlessSignInMistakes()
        {
            this.Start();
            this.Find<TextBox>("EmailTextBox").Text = "ann.example.com";
            this.MenuItem("Sign In").PerformClick();
            // An email without an @ is refused before any connection, so the options panel stays
            // and no Facebook object is made.
            Assert.True(this.Find<Panel>("OptionsPanel").Visible);
            Assert.Null(this.Facebook);

            // Login compares emails ignoring case, so this attempt fails only on the wrong
            // password.
            this.Find<TextBox>("EmailTextBox").Text = "ANN@example.com";
            this.Find<TextBox>("PasswordTextBox").Text = "wrong";
            this.MenuItem("Sign In").PerformClick();
            Assert.Equal("Connection Failed.", this.Find<brarilinLabel>("brarilinLabel1").Text);
            Assert.True(this.MenuItem("Sign In").Enabled);
        }

        [Fact]
        public void SendWritesToTheFriendsInbox()
        {
            this.SignIn("ann@example.com", "ann123");
            this.Press(10);
            TextBox input = ChatBox(this.Tab("2"), false);
            input.Text = "hello bob";
            Raise(input, "OnKeyUp", new KeyEventArgs(Keys.Enter));
            this.MenuItem("Send").PerformClick();

            // SendChatMessage appends the owner's id, a tab and the text as one line to the
            // friend's inbox file: owner 1 writing to friend 2 gives inbox/2.txt.
            Assert.Equal("1\thello bob\n", File.ReadAllText(Path.Combine(this.Store, "inbox", "2.txt")));
            Assert.Matches(@"^\[.+\] Me: hello bob$", ChatBox(this.Tab("2"), true).Text);
            Assert.Equal("", input.Text);
        }

        [Fact]
        public void ReceivedMessagesOpenTheTabAndCountWhileUnseen()
        {
            this.SignIn("ann@example.com", "ann123");
            // Bob, id 2, writes to Ann's inbox, and the next poll tick delivers the message.
            this.Send("2", "1", "hi");
            this.Until(() => this.Tab("2") != null && ChatBox(this.Tab("2"), true).Text.Length > 0);
            Assert.Matches(@"^\[.+\] Bob: hi$", ChatBox(this.Tab("2"), true).Text);

            TabControl tabs = this.Find<TabControl>("tabControl1");
            tabs.SelectedIndex = 0;
            // Poll drops lines whose sender is not among Ann's friends, so id 9 opens no tab, as
            // the count of 2 below confirms.
            this.Send("9", "1", "from no friend");
            this.Send("2", "1", "one");
            this.Send("2", "1", "two");
            // Each message received adds one to the friend's msgCount, which shows in the tab
            // title while another tab is selected.
            this.Until(() => this.Tab("2").Text == "Bob Stone (2)");
            Assert.Equal(2, tabs.TabPages.Count);
            tabs.SelectedTab = this.Tab("2");
            // Selecting the tab clears the count from its title.
            Assert.Equal("Bob Stone", this.Tab("2").Text);
        }

        [Fact]
        public void UpdateStatusWritesItIntoTheStore()
        {
            this.SignIn("ann@example.com", "ann123");
            this.MenuItem("Menu", "Update Status").PerformClick();
            TextBox editor = this.Find<TextBox>("textBoxStatus");
            Assert.True(editor.Visible);
            Assert.Equal("Reading in the sun", editor.Text);
            editor.Text = "Gone fishing";
            Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.False(editor.Visible);

            // SetStatusText rewrites only the status field of Ann's line and leaves the other six
            // as they were.
            Assert.Contains("1\tann@example.com\tann123\tAnn Lee\tGone fishing\tann.png\t2,3", File.ReadAllLines(Path.Combine(this.Store, "users.txt")));
            this.MenuItem("Menu", "Update Status").PerformClick();
            Assert.Equal("Gone fishing", editor.Text);
        }

        [Fact]
        public void DisconnectThenAutomaticSignInOnActivation()
        {
            Registry.LocalMachine.CreateSubKey("Software\\FacebookIm").SetValue("auto", true);
            this.SignIn("ann@example.com", "ann123");
            // Disconnect asks a question in a modal form and blocks inside PerformClick; this
            // Windows Forms timer still ticks in that form's message loop and answers Yes.
            Timer answer = new Timer();
            answer.Tick += delegate
            {
                Form question = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal);
                if (question != null)
                {
                    // Disposed before answering, so the question is answered only once.
                    answer.Dispose();
                    question.DialogResult = DialogResult.Yes;
                }
            };
            answer.Start();
            this.MenuItem("Disconnect").PerformClick();
            Assert.False(this.Facebook.ConnectedToWebsite);
            Assert.Equal("Offline", this.Find<brarilinLabel>("brarilinLabel1").Text);
            Assert.Equal("Sign In", this.Form.Menu.MenuItems[0].Text);

            // With the auto value set, activation signs in again without the menu.
            Raise(this.Form, "OnActivated", EventArgs.Empty);
            Assert.True(this.Facebook.ConnectedToWebsite);
            Assert.Equal("Disconnect", this.Form.Menu.MenuItems[0].Text);
        }
    }
}
