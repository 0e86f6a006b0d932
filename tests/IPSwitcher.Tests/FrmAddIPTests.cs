/*
 * Drives the modal profile dialog from inside its own message loop: each test hooks
 * Application.Idle, waits for the form named frmAddIP to be visible, then sets controls and clicks
 * buttons as a user would. Show wraps the blocking dialog call and rethrows a failure from the
 * action once the dialog has closed, while Enter detects and dismisses the message boxes raised
 * when a box loses focus. Parallel runs are off for the assembly, as every test works through the
 * application's open forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IPSwitcher.Tests
{
    public class FrmAddIPTests
    {
        /// <summary>
        /// Shows the dialog as the program does and runs act on it once it is visible.
        /// </summary>
        static DialogResult Show(bool isEdit, ref Property pro, Action<Form> act)
        {
            Exception error = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                Form f = Application.OpenForms["frmAddIP"];
                // Idle fires many times before the dialog is shown; until it is, the handler just
                // waits for the next one.
                if (f == null || !f.Visible)
                {
                    return;
                }
                // Unhooking before acting makes the action run once, even though Idle keeps firing
                // while the action itself pumps messages, such as for a message box.
                Application.Idle -= idle;
                try
                {
                    act(f);
                }
                catch (Exception ex)
                {
                    error = ex;
                    // Setting DialogResult closes the modal dialog, so the blocked ShowfrmAddIP
                    // call returns; the failure, including a failed Assert, is rethrown below.
                    f.DialogResult = DialogResult.Abort;
                }
            };
            Application.Idle += idle;
            DialogResult result = frmAddIP.ShowfrmAddIP(isEdit, ref pro);
            if (error != null)
            {
                throw new Exception("dialog action failed", error);
            }
            return result;
        }

        static T Get<T>(Form f, string name) where T : Control
        {
            // Searches child controls at any depth; a missing name throws on the [0] index and a
            // wrong control type throws on the cast.
            return (T)f.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Puts text into box and moves focus to next, so that box's Leave runs; returns whether
        /// that showed a message box, closing each one shown and clearing the box after it.
        /// </summary>
        static bool Enter(Form f, string box, string text, string next)
        {
            var warnings = new HashSet<Form>();
            // A message box runs its own modal loop, which raises Idle; each form other than the
            // dialog is recorded once and closed, so the count is how many boxes appeared.
            EventHandler closeBoxes = (s, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (open.Name != "frmAddIP" && warnings.Add(open))
                    {
                        open.Close();
                    }
                }
            };
            Application.Idle += closeBoxes;
            try
            {
                Get<TextBox>(f, box).Focus();
                Get<TextBox>(f, box).Text = text;
                // Focusing the box first and then next makes the box lose focus, which is when its
                // entry is checked.
                Get<TextBox>(f, next).Focus();
            }
            finally
            {
                // Removed in finally so a failing call leaves no handler behind to close later
                // forms.
                Application.Idle -= closeBoxes;
            }
            if (warnings.Count > 0)
            {
                // Clearing an invalid entry stops it from warning again when focus later leaves
                // that box, which would be counted against the wrong call; edtIP is left empty
                // this way at the edtGateway step of the checking test.
                Get<TextBox>(f, box).Text = "";
            }
            return warnings.Count > 0;
        }

        static Property Saved()
        {
            Property pro = new Property();
            pro.Name = "office";
            // Uses the first real adapter so the adapter list can show it; this throws if the
            // machine has none.
            pro.NetcardName = new IPSwitcher().GetNetCards()[0];
            pro.Ip.Add("10.1.2.3");
            pro.SubnetMask.Add("255.0.0.0");
            pro.Gateway.Add("10.0.0.1");
            pro.Dns.AddRange(new[] { "10.0.0.53", "10.0.0.54" });
            return pro;
        }

        [Fact]
        public void AddReturnsTheEnteredProfileOnOkAndAnEmptyOneOnCancel()
        {
            Property pro = null;
            DialogResult result = Show(false, ref pro, f =>
            {
                Get<TextBox>(f, "edtName").Text = "home";
                Get<ComboBox>(f, "cbNetCards").SelectedIndex = 0;
                Get<RadioButton>(f, "rbSetIp").Checked = true;
                Get<TextBox>(f, "edtIP").Text = "192.168.1.10";
                Get<TextBox>(f, "edtSubnetMask").Text = "255.255.255.0";
                Get<TextBox>(f, "edtGateway").Text = "192.168.1.1";
                Get<RadioButton>(f, "rbSetDNS").Checked = true;
                Get<TextBox>(f, "edtDns1").Text = "192.168.1.53";
                Get<TextBox>(f, "edtDns2").Text = "192.168.1.54";
                Get<Button>(f, "btnOK").PerformClick();
            });

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("home", pro.Name);
            Assert.Equal(new IPSwitcher().GetNetCards()[0], pro.NetcardName);
            Assert.False(pro.DHCPEnabled);
            Assert.Equal(new[] { "192.168.1.10" }, pro.Ip);
            Assert.Equal(new[] { "255.255.255.0" }, pro.SubnetMask);
            Assert.Equal(new[] { "192.168.1.1" }, pro.Gateway);
            Assert.False(pro.AutoDNS);
            Assert.Equal(new[] { "192.168.1.53", "192.168.1.54" }, pro.Dns);

            // Same ref variable, now holding the profile just saved; a cancelled add is expected
            // to hand back a new, empty profile, neither that one nor null.
            result = Show(false, ref pro, f =>
            {
                Get<TextBox>(f, "edtName").Text = "dropped";
                Get<Button>(f, "btnCancel").PerformClick();
            });

            Assert.Equal(DialogResult.Cancel, result);
            Assert.Null(pro.Name);
            Assert.Empty(pro.Ip);
            Assert.Empty(pro.Dns);
        }

        [Fact]
        public void EditOpensWithTheSavedProfileAndReturnsTheChange()
        {
            Property pro = Saved();
            string adapter = pro.NetcardName;
            var seen = new List<string>();
            DialogResult result = Show(true, ref pro, f =>
            {
                // Reads the shown values in this order; for the combo box, Text is the selected
                // adapter name.
                foreach (string name in new[] { "edtName", "cbNetCards", "edtIP", "edtSubnetMask",
                    "edtGateway", "edtDns1", "edtDns2" })
                {
                    seen.Add(Get<Control>(f, name).Text);
                }
                // Both manual buttons are checked because the saved profile leaves DHCPEnabled and
                // AutoDNS at their default false.
                seen.Add(Get<RadioButton>(f, "rbSetIp").Checked + " " + Get<RadioButton>(f, "rbSetDNS").Checked);
                Get<TextBox>(f, "edtGateway").Text = "10.0.0.254";
                Get<Button>(f, "btnOK").PerformClick();
            });

            Assert.Equal(new[] { "office", adapter, "10.1.2.3", "255.0.0.0", "10.0.0.1", "10.0.0.53",
                "10.0.0.54", "True True" }, seen);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("office", pro.Name);
            Assert.Equal(adapter, pro.NetcardName);
            // Gateway comes back with only the new value, while Dns keeps both saved servers.
            Assert.Equal(new[] { "10.0.0.254" }, pro.Gateway);
            Assert.Equal(new[] { "10.0.0.53", "10.0.0.54" }, pro.Dns);
        }

        [Fact]
        public void AddressEntryIsCheckedOnLeavingABox()
        {
            Property pro = null;
            Show(false, ref pro, f =>
            {
                var ipSet = Get<GroupBox>(f, "gbIPSet");
                var dnsSet = Get<GroupBox>(f, "gbDNSSet");
                // A new profile opens with both address groups disabled; choosing the manual
                // options enables them.
                Assert.False(ipSet.Enabled);
                Assert.False(dnsSet.Enabled);
                Get<RadioButton>(f, "rbSetIp").Checked = true;
                Get<RadioButton>(f, "rbSetDNS").Checked = true;
                Assert.True(ipSet.Enabled);
                Assert.True(dnsSet.Enabled);

                var mask = Get<TextBox>(f, "edtSubnetMask");
                Assert.False(Enter(f, "edtIP", "10.0.0.5", "edtGateway"));
                Assert.Equal("255.0.0.0", mask.Text);
                Assert.False(Enter(f, "edtIP", "172.16.0.5", "edtGateway"));
                Assert.Equal("255.255.0.0", mask.Text);
                Assert.False(Enter(f, "edtIP", "192.168.0.5", "edtGateway"));
                Assert.Equal("255.255.255.0", mask.Text);
                Assert.False(Enter(f, "edtIP", "127.0.0.1", "edtGateway"));
                Assert.Equal("255.255.255.0", mask.Text);

                // An octet of 256 brings a warning and leaves the mask untouched; Enter then
                // clears edtIP.
                Assert.True(Enter(f, "edtIP", "10.0.0.256", "edtGateway"));
                Assert.Equal("255.255.255.0", mask.Text);
                Assert.False(Enter(f, "edtGateway", "", "edtIP"));
                Assert.True(Enter(f, "edtSubnetMask", "255.255.256.0", "edtGateway"));
                Assert.False(Enter(f, "edtSubnetMask", "255.255.0.0", "edtGateway"));

                Get<RadioButton>(f, "rbAutoIp").Checked = true;
                Get<RadioButton>(f, "rbAutoDNS").Checked = true;
                Assert.False(ipSet.Enabled);
                Assert.False(dnsSet.Enabled);
                Get<Button>(f, "btnCancel").PerformClick();
            });
        }

        [Fact]
        public void AddressBoxesTakeOnlyDigitsDotsAndBackspace()
        {
            Property pro = null;
            string typed = null;
            Show(false, ref pro, f =>
            {
                Get<RadioButton>(f, "rbSetIp").Checked = true;
                var box = Get<TextBox>(f, "edtIP");
                // WndProc is protected, so reflection is used to feed the box raw key messages.
                MethodInfo wndProc = typeof(TextBox).GetMethod("WndProc",
                    BindingFlags.Instance | BindingFlags.NonPublic);
                // Traced: 1 is kept, a and | are refused, the dot is kept, 2 is added and the
                // backspace removes it, leaving "1." as asserted.
                foreach (char c in "1a|.2\b")
                {
                    // WM_CHAR, the message a typed key sends to the box.
                    object[] m = { Message.Create(box.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) };
                    wndProc.Invoke(box, m);
                }
                typed = box.Text;
                Get<Button>(f, "btnCancel").PerformClick();
            });

            Assert.Equal("1.", typed);
        }

        [Fact]
        public void IsIPTakesOnlyFourValuesFrom0To255()
        {
            Assert.True(IPSwitcher.IsIP("192.168.0.255"));
            Assert.False(IPSwitcher.IsIP("192.168.0.256"));
            Assert.False(IPSwitcher.IsIP("192.168.0"));
            Assert.False(IPSwitcher.IsIP("a.b.c.d"));
            // Empty text passes the null check, but the pattern needs at least one digit in each
            // of the four parts.
            Assert.False(IPSwitcher.IsIP(""));
        }

        [Fact]
        public void GetNetCardsListsTheAdaptersWithoutLoopback()
        {
            NetworkInterface[] all = NetworkInterface.GetAllNetworkInterfaces();
            string[] cards = new IPSwitcher().GetNetCards();

            // Requires at least one non-loopback adapter, as Saved does.
            Assert.NotEmpty(cards);
            Assert.Equal(all.Count(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback), cards.Length);
            Assert.All(cards, c => Assert.Contains(all, n => n.Name == c
                && n.NetworkInterfaceType != NetworkInterfaceType.Loopback));
        }
    }
}
