/*
 * Collects a user's first name, last name, email and phone in four text boxes and hands them out
 * as a fresh UserDetailsData snapshot through Data. Any text change in any box raises DataChanged
 * with the control as sender. After construction, Initialize must be called to load label texts
 * and vertical positions from the default or a supplied resource manager and to focus the first
 * name box. IsEmailValid checks the current email text against a regular expression.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI
{
    internal class UserDetailsControl : UserControl
    {
        private const string EMAIL_PATTERN = @"^(?(\"")(\"".+?\""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))" +
                    @"((([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6})|(([0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$";

        private IContainer components;
        private TextBox phoneBox;
        private TextBox emailBox;
        private TextBox lastNameBox;
        private TextBox firstNameBox;
        private Label phoneLabel;
        private Label emailLabel;
        private Label lastNameLabel;
        private Label firstNameLabel;

        private ResourceManager resourceManager = Resources.ResourceManager;

		/// <summary>
		/// Starting with an empty handler lets the text box handlers raise the event without a null
		/// check when nothing has subscribed.
		/// </summary>
		public event EventHandler DataChanged = (sender, args) => { };

        public UserDetailsControl()
        {
            InitializeComponent();
            // add the text - the whole control has the same handler
            this.firstNameBox.TextChanged += (sender, args) => this.DataChanged(this, EventArgs.Empty);
            this.lastNameBox.TextChanged += (sender, args) => this.DataChanged(this, EventArgs.Empty);
            this.emailBox.TextChanged += (sender, args) => this.DataChanged(this, EventArgs.Empty);
            this.phoneBox.TextChanged += (sender, args) => this.DataChanged(this, EventArgs.Empty);
        }

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <param name="customResourceManager">The resource manager to use instead of the default one, or <c>null</c>.</param>
        public void Initialize(ResourceManager customResourceManager)
        {
            // A null argument keeps the project's own Resources.ResourceManager.
            if (customResourceManager != null)
            {
                resourceManager = customResourceManager;
            }
            SetTexts();
            PositionControls();
            firstNameBox.Focus();
        }

		/// <summary>
		/// Gets a value indicating whether this instance is email valid.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is email valid; otherwise, <c>false</c>.
		/// </value>
        public bool IsEmailValid
        {
            get
            {
                if (string.IsNullOrEmpty(Data.Email)) return false;
                // Data builds a new snapshot from the boxes, so this always checks the text as
                // typed right now.
                Regex regex = new Regex(EMAIL_PATTERN);
                return regex.IsMatch(Data.Email);
            }
        }

        private void PositionControls()
        {
            // Only the Y coordinate comes from resources; X keeps its designer value, and the
            // email and phone rows are not moved. For example a string of "12" places the label at
            // Y = 12. Text that is not a number throws FormatException, and values beyond the
            // Int16 range throw OverflowException.
            firstNameLabel.Location = new Point(firstNameLabel.Location.X, (int)Convert.ToInt16(resourceManager.GetString("firstNameLabel_Location_Y")));
            lastNameLabel.Location = new Point(lastNameLabel.Location.X, (int)Convert.ToInt16(resourceManager.GetString("lastNameLabel_Location_Y")));
            firstNameBox.Location = new Point(firstNameBox.Location.X, (int)Convert.ToInt16(resourceManager.GetString("firstNameBox_Location_Y")));
            lastNameBox.Location = new Point(lastNameBox.Location.X, (int)Convert.ToInt16(resourceManager.GetString("lastNameBox_Location_Y")));

        }
        
        private void SetTexts()
        {
            firstNameLabel.Text = resourceManager.GetString("FirstNameLabel");
            lastNameLabel.Text = resourceManager.GetString("LastNameLabel");
            emailLabel.Text = resourceManager.GetString("EmailLabel");
            phoneLabel.Text = resourceManager.GetString("PhoneNumberLabel");
        }

		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>The data.</value>
		/// <remarks>NOTE: never returns null</remarks>
        public UserDetailsData Data
        {
            get
            {
                // The object is rebuilt on each read, so editing the returned instance does not
                // change the boxes.
                UserDetailsData data = new UserDetailsData();
                data.FirstName = firstNameBox.Text;
                data.LastName = lastNameBox.Text;
                data.Email = emailBox.Text;
                data.Phone = phoneBox.Text;
                return data;
            }
            set
            {
                // A null value becomes an empty UserDetailsData, so all four boxes receive null
                // strings and show as empty.
                if (value == null) value = new UserDetailsData();
                
                // Each assignment fires TextChanged, so setting Data can raise DataChanged up to
                // four times.
                firstNameBox.Text = value.FirstName;
                lastNameBox.Text = value.LastName;
                emailBox.Text = value.Email;
                phoneBox.Text = value.Phone;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.phoneBox = new TextBox();
            this.emailBox = new TextBox();
            this.lastNameBox = new TextBox();
            this.firstNameBox = new TextBox();
            this.phoneLabel = new Label();
            this.emailLabel = new Label();
            this.lastNameLabel = new Label();
            this.firstNameLabel = new Label();
            this.SuspendLayout();
            // 
            // phoneBox
            // 
            this.phoneBox.Location = new Point(126, 96);
            this.phoneBox.Name = "phoneBox";
            this.phoneBox.Size = new Size(175, 20);
            this.phoneBox.TabIndex = 27;
            // 
            // emailBox
            // 
            this.emailBox.Location = new Point(126, 65);
            this.emailBox.Name = "emailBox";
            this.emailBox.Size = new Size(175, 20);
            this.emailBox.TabIndex = 26;
            // 
            // lastNameBox
            // 
            this.lastNameBox.Location = new Point(126, 34);
            this.lastNameBox.Name = "lastNameBox";
            this.lastNameBox.Size = new Size(175, 20);
            this.lastNameBox.TabIndex = 25;
            // 
            // firstNameBox
            // 
            this.firstNameBox.Location = new Point(126, 3);
            this.firstNameBox.Name = "firstNameBox";
            this.firstNameBox.Size = new Size(175, 20);
            this.firstNameBox.TabIndex = 24;
            // 
            // phoneLabel
            // 
            this.phoneLabel.Location = new Point(3, 99);
            this.phoneLabel.Name = "phoneLabel";
            this.phoneLabel.Size = new Size(117, 17);
            this.phoneLabel.TabIndex = 23;
            this.phoneLabel.Text = "label3";
            this.phoneLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // emailLabel
            // 
            this.emailLabel.Location = new Point(3, 68);
            this.emailLabel.Name = "emailLabel";
            this.emailLabel.Size = new Size(117, 31);
            this.emailLabel.TabIndex = 22;
            this.emailLabel.Text = "Email:\r\n(required)";
            this.emailLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // lastNameLabel
            // 
            this.lastNameLabel.Location = new Point(3, 37);
            this.lastNameLabel.Name = "lastNameLabel";
            this.lastNameLabel.Size = new Size(117, 13);
            this.lastNameLabel.TabIndex = 21;
            this.lastNameLabel.Text = "label2";
            this.lastNameLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // firstNameLabel
            // 
            this.firstNameLabel.Location = new Point(3, 6);
            this.firstNameLabel.Name = "firstNameLabel";
            this.firstNameLabel.Size = new Size(117, 13);
            this.firstNameLabel.TabIndex = 20;
            this.firstNameLabel.Text = "label1";
            this.firstNameLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // UserDetailsControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.phoneBox);
            this.Controls.Add(this.emailBox);
            this.Controls.Add(this.lastNameBox);
            this.Controls.Add(this.firstNameBox);
            this.Controls.Add(this.phoneLabel);
            this.Controls.Add(this.emailLabel);
            this.Controls.Add(this.lastNameLabel);
            this.Controls.Add(this.firstNameLabel);
            this.Name = "UserDetailsControl";
            this.Size = new Size(308, 123);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// A plain holder for the four fields; any of them can be null when it did not come from the
    /// control's getter.
    /// </summary>
    internal class UserDetailsData
    {
		/// <summary>
		/// Gets or sets the first name.
		/// </summary>
		/// <value>The first name.</value>
        public string FirstName { get; set; }
		/// <summary>
		/// Gets or sets the last name.
		/// </summary>
		/// <value>The last name.</value>
        public string LastName { get; set; }
		/// <summary>
		/// Gets or sets the email.
		/// </summary>
		/// <value>The email.</value>
        public string Email { get; set; }
		/// <summary>
		/// Gets or sets the phone.
		/// </summary>
		/// <value>The phone.</value>
        public string Phone { get; set; }
    }
}
