/*
 * Checks the first-start options panel and how options persist across starts. The options are
 * saved in the Software\FacebookIm registry key, which FormTest deletes before each test and keeps
 * under a temporary MONO_REGISTRY_PATH. Start disposes the form and builds a new one, while the
 * registry and the store stay in place, so a second Start shows what was saved. Close, tested
 * last, must also sign out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Valnerel.Tests
{
    public class StartTests : FormTest
    {
        [Fact]
        public void StartShowsTheOptionsPanelWithPlaceholders()
        {
            this.Start();
            // Activation is raised by hand, as BeginSignIn does, since Show alone does not trigger
            // it here.
            Raise(this.Form, "OnActivated", EventArgs.Empty);

            Assert.True(this.Find<Panel>("OptionsPanel").Visible);
            Assert.False(this.Find<Panel>("panel2").Visible);
            Assert.Equal("Facebook Email", this.Find<TextBox>("EmailTextBox").Text);
            Assert.Equal("Facebook Password", this.Find<TextBox>("PasswordTextBox").Text);
            // Placeholder text is greyed; a saved email loaded later must show in black.
            Assert.NotEqual(Color.Black, this.Find<TextBox>("EmailTextBox").ForeColor);
            Assert.True(this.Find<CheckBox>("RememberMeCheckBox").Checked);
            Assert.True(this.Find<CheckBox>("CheckBoxNotify").Checked);
        }

        [Fact]
        public void ClosingTheOptionsSavesThemForTheNextStart()
        {
            this.Start();
            Raise(this.Form, "OnActivated", EventArgs.Empty);
            this.Find<TextBox>("EmailTextBox").Text = "bob@example.com";
            this.Find<TextBox>("PasswordTextBox").Text = "bob123";
            this.Find<CheckBox>("checkBoxAutoSign").Checked = true;
            this.Find<CheckBox>("CheckBoxNotify").Checked = false;
            // While the options panel is shown, Options must hide it, show panel2 and save the
            // settings. The stored "pass" value must not contain the plain password.
            this.MenuItem("Menu", "Options").PerformClick();
            Assert.False(this.Find<Panel>("OptionsPanel").Visible);
            Assert.True(this.Find<Panel>("panel2").Visible);
            Assert.DoesNotContain("bob123", (string)Registry.LocalMachine.OpenSubKey("Software\\FacebookIm").GetValue("pass"));

            this.Start();
            Assert.Equal("bob@example.com", this.Find<TextBox>("EmailTextBox").Text);
            Assert.Equal(Color.Black, this.Find<TextBox>("EmailTextBox").ForeColor);
            Assert.Equal("bob123", this.Find<TextBox>("PasswordTextBox").Text);
            // The restored password must be masked with '*'.
            Assert.Equal('*', this.Find<TextBox>("PasswordTextBox").PasswordChar);
            Assert.True(this.Find<CheckBox>("checkBoxAutoSign").Checked);
            Assert.False(this.Find<CheckBox>("CheckBoxNotify").Checked);
        }

        [Fact]
        public void WithoutRememberMeNoCredentialsAreSaved()
        {
            this.Start();
            this.Find<TextBox>("EmailTextBox").Text = "bob@example.com";
            this.Find<CheckBox>("checkBoxAutoSign").Checked = true;
            this.Find<CheckBox>("RememberMeCheckBox").CheckState = CheckState.Unchecked;
            // Unchecking Remember Me must clear and disable auto sign-in.
            Assert.False(this.Find<CheckBox>("checkBoxAutoSign").Checked);
            Assert.False(this.Find<CheckBox>("checkBoxAutoSign").Enabled);
            // The options panel is toggled twice, so it passes a save. With Remember Me off, the
            // saved email must be empty and the next start must show the placeholder.
            this.MenuItem("Menu", "Options").PerformClick();
            this.MenuItem("Menu", "Options").PerformClick();

            Assert.Equal("", Registry.LocalMachine.OpenSubKey("Software\\FacebookIm").GetValue("email"));
            this.Start();
            Assert.Equal("Facebook Email", this.Find<TextBox>("EmailTextBox").Text);
        }

        [Fact]
        public void CloseLogsOutSavesAndExits()
        {
            this.SignIn("ann@example.com", "ann123");
            // Notifications are switched off so the saved "notify" value can be checked as
            // "False".
            this.Find<CheckBox>("CheckBoxNotify").Checked = false;
            this.MenuItem("Menu", "Close").PerformClick();
            Application.DoEvents();

            // Reads the form's private "facebook" field through reflection to confirm that Close
            // signed out.
            Assert.False(this.Facebook.ConnectedToWebsite);
            Assert.Equal("False", Registry.LocalMachine.OpenSubKey("Software\\FacebookIm").GetValue("notify"));
            Assert.True(this.Form.IsDisposed || !this.Form.Visible);
        }
    }
}
