/*
 * Builds a two-column settings form and runs a single configure action when the button is clicked
 * or Enter is pressed. The action checks the domain credentials first and stops without changing
 * anything if they fail. It then prepares the app pool, creates the site and writes its
 * configuration from the box values. Any exception from these steps is shown in a message box
 * instead of closing the window.
 */
using System;
using System.Windows.Forms;

namespace AzMMConfig
{
    /// <summary>
    /// The setup window: the site's cloud and sign-in values, and one button that checks the
    /// account, creates the app pool and the /AzMM application and writes Website/Web.config.
    /// </summary>
    public class ConfigForm : Form
    {
        private const string AppPoolName = "AzMMAppPool";

        private readonly TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
        private readonly TextBox TennantIDBox = new TextBox();
        private readonly TextBox clientIDBox = new TextBox();
        /// <summary>
        /// The secret and the password boxes mask their text but are still passed on as plain
        /// strings.
        /// </summary>
        private readonly TextBox clientSecretBox = new TextBox { UseSystemPasswordChar = true };
        private readonly TextBox domainBox = new TextBox();
        private readonly TextBox userBox = new TextBox();
        private readonly TextBox passwordBox = new TextBox { UseSystemPasswordChar = true };
        /// <summary>
        /// A ComboBox in its default drop-down style also accepts typed text, so Text can be
        /// something other than "1", "2" or "3" and is passed on as typed.
        /// </summary>
        private readonly ComboBox dateConfigBox = new ComboBox { Text = "1" };
        private readonly Button configureButton = new Button { Text = "Configure", AutoSize = true };

        public ConfigForm()
        {
            Text = "Azure Maintenance Mode Scheduler Configuration";
            Width = 520;
            Height = 340;
            dateConfigBox.Items.AddRange(new object[] { "1", "2", "3" });

            AddRow("Tenant ID:", TennantIDBox);
            AddRow("Client ID:", clientIDBox);
            AddRow("Client Secret:", clientSecretBox);
            AddRow("Domain:", domainBox);
            AddRow("User:", userBox);
            AddRow("Password:", passwordBox);
            AddRow("Date Format (1, 2 or 3):", dateConfigBox);
            // The seven AddRow calls fill rows 0 to 6, so RowCount is 7 here and the button sits
            // in row 7 under the inputs.
            layout.Controls.Add(configureButton, 1, layout.RowCount);
            Controls.Add(layout);
            AcceptButton = configureButton;
            configureButton.Click += Configure;

            // Pre-fills the tenant and client IDs from ServerInfo's result; the user can still
            // edit them before configuring.
            ServerInfo azInfo = ServerInfo.GetAzInfo();
            TennantIDBox.Text = azInfo.TennantID;
            clientIDBox.Text = azInfo.CliID;
        }

        private void AddRow(string label, Control box)
        {
            box.Width = 300;
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, layout.RowCount);
            // The post-increment puts the label and the box on the same row and then moves
            // RowCount to the next free row.
            layout.Controls.Add(box, 1, layout.RowCount++);
        }

        private void Configure(object sender, EventArgs e)
        {
            try
            {
                // The credential check comes first so that a wrong password returns before the
                // pool, site or config are touched.
                if (!rocco.CheckADuser(userBox.Text, passwordBox.Text, domainBox.Text))
                {
                    MessageBox.Show("The user name or password is incorrect for the domain " + domainBox.Text + ".", Text);
                    return;
                }

                // ResetWebsite runs only when a pool already exists, before SetAppPool sets the
                // pool up again under the same name.
                if (IISWork.PoolExists())
                {
                    IISWork.ResetWebsite();
                }

                IISWork.SetAppPool(AppPoolName, domainBox.Text + "\\" + userBox.Text, passwordBox.Text);
                // CreateSite's return value names the site that SetConfig writes to, so these two
                // calls must stay in this order.
                string site = IISWork.CreateSite(AppPoolName);
                IISWork.SetConfig(site, TennantIDBox.Text, clientIDBox.Text, clientSecretBox.Text, domainBox.Text, userBox.Text, passwordBox.Text, dateConfigBox.Text);
                rocco.CreateEventLog("Azure Maintenance Mode Scheduler configured for " + domainBox.Text + "\\" + userBox.Text);

                MessageBox.Show("Azure Maintenance Mode Scheduler is configured.", Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message, Text);
            }
        }
    }
}
