/*
 * Collects a first name, last name, email and phone in four text boxes, checks each against a
 * regular expression, and reports every edit through one DataChanged event. Initialize loads label
 * texts and vertical positions from a resource manager. The Data property copies values into and
 * out of the text boxes. The validity properties read through Data on each access, so they reflect
 * the current text.
 */
using System;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.UI
{
    internal partial class UserDetailsControl : UserControl
    {
        /// <summary>
        /// Email is the only required field: IsEmailValid rejects empty input, while the other
        /// three checks treat empty text as valid.
        /// </summary>
        private const string EMAIL_PATTERN = @"^(?("")("".+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))((([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6})|(([0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$";
        /// <summary>
        /// Rejects a leading whitespace character and any digit or listed symbol, so "Mary Ann"
        /// passes while "R2" and " Ann" fail.
        /// </summary>
        private const string NAME_PATTERN = @"^(?!\s)([^0-9_!¡?÷?¿/\\+=@#$%ˆ&*(){}|~<>;:[\]]+)$";
        /// <summary>
        /// Allows leading plus signs, then only digits, hyphens and non-nested parentheses, with 7
        /// to 15 digits in all. "+1-555-123-4567" (11 digits) passes; a space or a 6-digit number
        /// fails.
        /// </summary>
        private const string PHONE_NUMBER_PATTERN = @"^[+]*(?=[-()\d]+$)(?=(?:[^()]*\([^()]*\))*[^()]*$)(?:[()-]*\d){7,15}[()-]*$";

        /// <summary>
        /// Starts with an empty delegate, so Invoke never meets a null handler list.
        /// </summary>
        public event EventHandler DataChanged = delegate {};

        /// <summary>
        /// Default source of texts and positions; Initialize replaces it only when it is given a
        /// non-null manager.
        /// </summary>
        private ResourceManager resourceManager = Properties.Resources.ResourceManager;

        public UserDetailsControl()
        {
            InitializeComponent();

            // Each box raises DataChanged with the control, not the text box, as the sender.
            firstNameBox.TextChanged += (sender, args) => DataChanged.Invoke(this, EventArgs.Empty);
            lastNameBox.TextChanged += (sender, args) => DataChanged.Invoke(this, EventArgs.Empty);
            emailBox.TextChanged += (sender, args) => DataChanged.Invoke(this, EventArgs.Empty);
            phoneBox.TextChanged += (sender, args) => DataChanged.Invoke(this, EventArgs.Empty);
        }

        public void Initialize(ResourceManager customResourceManager)
        {
            if (customResourceManager != null)
            {
                resourceManager = customResourceManager;
            }

            SetTexts();
            PositionControls();

            firstNameBox.Focus();
        }

        public bool IsEmailValid
        {
            get
            {
                if (string.IsNullOrEmpty(Data.Email)) return false;
                return Regex.IsMatch(Data.Email, EMAIL_PATTERN);
            }
        }

        public bool IsFirstNameValid
        {
            get
            {
                if (string.IsNullOrEmpty(Data.FirstName)) return true;
                return Regex.IsMatch(Data.FirstName, NAME_PATTERN);
            }
        }

        public bool IsLastNameValid
        {
            get
            {
                if (string.IsNullOrEmpty(Data.LastName)) return true;
                return Regex.IsMatch(Data.LastName, NAME_PATTERN);
            }
        }

        public bool IsPhoneNumberValid
        {
            get
            {
                if (string.IsNullOrEmpty(Data.Phone)) return true;
                return Regex.IsMatch(Data.Phone, PHONE_NUMBER_PATTERN);
            }
        }

        private void PositionControls()
        {
            // Only Y comes from resources; X stays at the designer value. Convert.ToInt16 turns a
            // missing (null) string into 0 and throws FormatException on non-numeric text, so a
            // resource of "37" puts the label at Y 37.
            firstNameLabel.Location = new System.Drawing.Point(firstNameLabel.Location.X, (int)Convert.ToInt16(resourceManager.GetString("firstNameLabel_Location_Y")));
            lastNameLabel.Location = new System.Drawing.Point(lastNameLabel.Location.X, (int)Convert.ToInt16(resourceManager.GetString("lastNameLabel_Location_Y")));

            firstNameBox.Location = new System.Drawing.Point(firstNameBox.Location.X, (int)Convert.ToInt16(resourceManager.GetString("firstNameBox_Location_Y")));
            lastNameBox.Location = new System.Drawing.Point(lastNameBox.Location.X, (int)Convert.ToInt16(resourceManager.GetString("lastNameBox_Location_Y")));
        }

        private void SetTexts()
        {
            firstNameLabel.Text = resourceManager.GetString("FirstNameLabel");
            lastNameLabel.Text = resourceManager.GetString("LastNameLabel");
            emailLabel.Text = resourceManager.GetString("EmailLabel");
            phoneLabel.Text = resourceManager.GetString("PhoneNumberLabel");
        }
        
        public UserDetailsData Data
        {
            get
            {
                // Returns a fresh snapshot on each call; editing the snapshot does not change the
                // text boxes.
                return new UserDetailsData
                {
                    FirstName = firstNameBox.Text,
                    LastName = lastNameBox.Text,
                    Email = emailBox.Text,
                    Phone = phoneBox.Text
                };
            }
            set
            {
                // A null value is replaced with a new default UserDetailsData instead of throwing.
                // Each assignment that changes a box's text raises DataChanged, up to four times
                // per set.
                if (value == null) value = new UserDetailsData();
                firstNameBox.Text = value.FirstName;
                lastNameBox.Text = value.LastName;
                emailBox.Text = value.Email;
                phoneBox.Text = value.Phone;
            }
        }
    }
}
