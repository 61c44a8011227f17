/*
 * Checks when the notification bubble appears: any visible open form titled "FacebookIM". Send
 * appends a "from<TAB>text" line to inbox/<to>.txt in the store, and Until pumps the message loop
 * for up to ten seconds while the form picks the line up. OnDeactivate and OnActivated are invoked
 * through reflection to stand in for losing and gaining focus.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Valnerel.Tests
{
    public class DeviceTests : FormTest
    {
        [Fact]
        public void NotificationWhileInactive()
        {
            this.SignIn("ann@example.com", "ann123");
            Raise(this.Form, "OnDeactivate", EventArgs.Empty);
            this.Send("2", "1", "<b>hi</b> & bye");
            this.Until(() => Bubble() != null);
            Form bubble = Bubble();
            // The message must show literally, markup and ampersand included, after the sender's
            // name.
            Assert.Contains("Bob Stone: <b>hi</b> & bye", bubble.Controls.OfType<Label>().Single().Text);

            this.Send("2", "1", "again");
            // A second message while the bubble is open must turn its text into a summary in the
            // same form rather than open another bubble.
            this.Until(() => bubble.Controls.OfType<Label>().Single().Text.StartsWith("You Have New Messages Waiting"));
            bubble.Controls.Find("OK", true).OfType<Button>().Single().PerformClick();
            // OK must close the bubble so that no visible form titled "FacebookIM" remains.
            Assert.Null(Bubble());

            Raise(this.Form, "OnDeactivate", EventArgs.Empty);
            this.Send("2", "1", "third");
            this.Until(() => Bubble() != null);
            // After OK, a new message must open a new form rather than the dismissed one.
            Assert.NotSame(bubble, Bubble());
        }

        [Fact]
        public void NoNotificationWhileActiveOrSwitchedOff()
        {
            this.SignIn("ann@example.com", "ann123");
            this.Send("2", "1", "while active");
            // The form is still active, so the message goes to Bob's chat history without a
            // bubble.
            this.Until(() => this.Tab("2") != null && ChatBox(this.Tab("2"), true).Text.Contains("while active"));
            Raise(this.Form, "OnDeactivate", EventArgs.Empty);
            // The form is now inactive, but notifications are switched off.
            this.Find<CheckBox>("CheckBoxNotify").Checked = false;
            this.Send("2", "1", "while off");
            this.Until(() => ChatBox(this.Tab("2"), true).Text.Contains("while off"));
            // Checked only after "while off" has been shown, so a bubble would already have
            // appeared.
            Assert.Null(Bubble());
        }

        [Fact]
        public void MinimizeTurnsNotificationsOn()
        {
            this.SignIn("ann@example.com", "ann123");
            // Minimize alone, with no OnDeactivate raised, must be enough for the next message to
            // raise a bubble.
            this.MenuItem("Menu", "Minimize").PerformClick();
            this.Send("3", "1", "hi");
            this.Until(() => Bubble() != null);
        }

        [Fact]
        public void InputFocusMakesRoomForTheKeyboard()
        {
            this.SignIn("ann@example.com", "ann123");
            this.Press(10);
            Application.DoEvents();

            Panel panel1 = this.Find<Panel>("panel1");
            Assert.Equal(DockStyle.None, panel1.Dock);
            // With the chat input focused, panel1 must be undocked and shorter than the window,
            // and the input box must stay fully inside the window on screen.
            Assert.True(panel1.Height < this.Form.ClientSize.Height);
            TextBox input = ChatBox(this.Tab("2"), false);
            Rectangle window = this.Form.RectangleToScreen(this.Form.ClientRectangle);
            Assert.True(window.Contains(input.RectangleToScreen(input.ClientRectangle)));
        }
    }
}
