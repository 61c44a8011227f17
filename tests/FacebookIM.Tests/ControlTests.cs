/*
 * Drives the signed-in form through FormTest's simulated clicks and key-ups to check how chats
 * open from the friend list, how the arrow keys move through the list and the tabs, and how a chat
 * closes. Press raises mouse-down and then click on the "olv" list at a given height. Key raises a
 * key-up on the form. The asserts then read "tabControl1" and the form menu.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Valnerel.Tests
{
    public class ControlTests : FormTest
    {
        [Fact]
        public void OpenAChatByClickOrKeyboard()
        {
            this.SignIn("ann@example.com", "ann123");
            TabControl tabs = this.Find<TabControl>("tabControl1");
            // A click 10 pixels down must hit Bob's row (user "2"), select his new chat tab and
            // focus its input box.
            this.Press(10);
            Assert.Same(this.Tab("2"), tabs.SelectedTab);
            Assert.True(ChatBox(this.Tab("2"), false).Focused);
            // AssertPaintsBobsPicture compares pixel (20,20) of the painted header with the
            // top-left pixel of bob.png.
            brarilinLabel header = this.Tab("2").Controls.OfType<brarilinLabel>().Single();
            this.AssertPaintsBobsPicture(header);

            tabs.SelectedIndex = 0;
            // With the list tab selected, Down then Enter must open the next friend, user "3".
            this.Key(Keys.Down);
            this.Key(Keys.Enter);
            Assert.Same(this.Tab("3"), tabs.SelectedTab);

            tabs.SelectedIndex = 0;
            // Clicking Bob again must reuse his tab, so the count stays at three: the list tab and
            // two chats.
            this.Press(10);
            Assert.Equal(3, tabs.TabPages.Count);
            Assert.Same(this.Tab("2"), tabs.SelectedTab);
            tabs.SelectedIndex = 0;
            // A click at height 200 is expected to hit no row, so the list tab stays selected.
            this.Press(200);
            Assert.Equal(0, tabs.SelectedIndex);
        }

        [Fact]
        public void ArrowKeysStopAtTheEnds()
        {
            using (StreamWriter users = File.AppendText(Path.Combine(this.Store, "users.txt")))
            {
                // Enumerable.Range(10, 12) yields ids 10 to 21, so "many" gets twelve friends,
                // each listing id 1 back in its last column.
                users.WriteLine("1\tmany@example.com\tmany\tMany Friends\t\t\t" + string.Join(",", Enumerable.Range(10, 12)));
                foreach (int id in Enumerable.Range(10, 12))
                {
                    users.WriteLine(id + "\tf" + id + "@example.com\tx\tFriend " + id + "\t\t\t1");
                }
            }
            this.SignIn("many@example.com", "many");
            MyListView list = this.Find<MyListView>("olv");
            this.Key(Keys.Up);
            // Up with nothing selected must leave the index at -1.
            Assert.Equal(-1, list.SelectedIndex);
            for (int i = 0; i < 12; i++)
            {
                this.Key(Keys.Down);
            }
            // Twelve Downs from -1 land on index 11, the last friend, and the list must have
            // scrolled down.
            Assert.Equal(11, list.SelectedIndex);
            Assert.True(list.AutoScrollPosition.Y < 0);
            // In the scrolled list, a click just above the bottom edge must hit the last row,
            // "Friend 21".
            this.Press(list.ClientSize.Height - 10);
            Assert.Equal("Friend 21", this.Find<TabControl>("tabControl1").SelectedTab.Text);

            for (int i = 0; i < 12; i++)
            {
                this.Key(Keys.Up);
            }
            // Twelve Ups from 11 would pass -1, but selection must stop at 0 and scrolling return
            // to the top.
            Assert.Equal(0, list.SelectedIndex);
            Assert.Equal(0, list.AutoScrollPosition.Y);

            TabControl tabs = this.Find<TabControl>("tabControl1");
            tabs.SelectedIndex = 0;
            this.Key(Keys.Enter);
            this.Key(Keys.Right);
            // Right must not pass the last tab, index 2, and three Lefts must stop at 0.
            Assert.Equal(2, tabs.SelectedIndex);
            this.Key(Keys.Left);
            this.Key(Keys.Left);
            this.Key(Keys.Left);
            Assert.Equal(0, tabs.SelectedIndex);
        }

        [Fact]
        public void CloseAChat()
        {
            this.SignIn("ann@example.com", "ann123");
            this.Press(10);
            // Close must remove the open chat, leaving only the list tab and the
            // "Disconnect"/"Menu" menu.
            this.MenuItem("Close").PerformClick();

            TabControl tabs = this.Find<TabControl>("tabControl1");
            Assert.Single(tabs.TabPages);
            Assert.Equal(0, tabs.SelectedIndex);
            Assert.Equal(new[] { "Disconnect", "Menu" }, this.Form.Menu.MenuItems.Cast<MenuItem>().Select(item => item.Text));
        }
    }
}
