/*
 * Checks the credentials popup of the output dialog: the script ticks the credentials box, and the
 * driver hands the popup to an Answer handler that fills its two fields and presses a button. The
 * first test saves an output with credentials, then reopens it with the saved channel and unchecks
 * the box to clear them. The second test leaves the password empty and expects a message, a popup
 * that stays open, and a box that is unchecked again after Cancel.
 */
using System.Windows.Forms;
using SplitMediaLabs.Xsplit.AddIn;
using Xunit;
using static CustomRTMP.Tests.DialogDriver;

namespace CustomRTMP.Tests
{
    public class CredentialsTests
    {
        /// <summary>
        /// Builds an OnPopup handler that types both fields and then presses the named button, so
        /// one call scripts the whole answer to the popup.
        /// </summary>
        private static System.Action<Form> Answer(string username, string password, string button)
        {
            return popup =>
            {
                Type(popup, "txtUsername", username);
                Type(popup, "txtPassword", password);
                Click(popup, button);
            };
        }

        [Fact]
        public void Credentials_AreKeptOnTheChannelAndClearedByUnchecking()
        {
            var driver = new DialogDriver { OnPopup = Answer("alice", "secret", "btnOK") };
            var dialog = driver.Run(null, d =>
            {
                FillRtsp(d);
                // Checking the box is what opens the popup, which the driver's answerer timer then
                // passes to OnPopup.
                Find<CheckBox>(d, "chkSpecifyCredentials").Checked = true;
                Click(d, "btnOK");
            });
            Assert.Equal(DialogResult.OK, driver.Result);
            Assert.Equal(new[] { "alice", "secret" }, new[] { dialog.Channel.Username, dialog.Channel.Password });

            var shown = false;
            // Passing the saved channel runs the dialog in edit mode, so the box is expected to
            // come up already checked.
            dialog = driver.Run(dialog.Channel, d =>
            {
                var box = Find<CheckBox>(d, "chkSpecifyCredentials");
                shown = box.Checked;
                box.Checked = false;
                Click(d, "btnOK");
            });
            Assert.True(shown);
            Assert.Null(dialog.Channel.Username);
            Assert.Null(dialog.Channel.Password);
        }

        [Fact]
        public void Credentials_AnEmptyFieldKeepsThePopupOpenAndCancelUnchecks()
        {
            var popupStayedOpen = false;
            var driver = new DialogDriver();
            driver.OnPopup = popup =>
            {
                Answer("alice", "", "btnOK")(popup);
                // Read right after OK: a popup that rejected the empty password is still visible
                // here.
                popupStayedOpen = popup.Visible;
                Click(popup, "btnCancel");
            };
            var checkedAfter = true;
            driver.Run(null, d =>
            {
                FillRtsp(d);
                var box = Find<CheckBox>(d, "chkSpecifyCredentials");
                box.Checked = true;
                // The test expects false here, so the popup has already been answered with Cancel
                // by the time setting Checked returns.
                checkedAfter = box.Checked;
            });
            Assert.Equal("Please enter both the user name and the password.", driver.Messages[0]);
            Assert.True(popupStayedOpen);
            Assert.False(checkedAfter);
        }
    }
}
