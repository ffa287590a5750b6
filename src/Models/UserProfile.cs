/*
 * Exposes an editable user profile as Field objects, each holding value and validation state, plus
 * string shortcuts and display labels built on them. Each string property reads and writes its
 * Field's Data and skips writes that match ordinally. Computed labels fall back to fixed
 * placeholder text when the value is null. AlsoNotifyFor makes replacing a Field object raise
 * notices for the shortcuts and labels built on it. Assigning a Field's Data directly raises only
 * that Field's own event.
 */
using System;
using System.ComponentModel;
using PropertyChanged;
using JalreVo.Helpers;

namespace JalreVo.Models
{
    public class UserProfile : INotifyPropertyChanged
    {
        /// <summary>
        /// Setting Image also notifies ProfilePicture, which derives its value from Image.
        /// </summary>
        [AlsoNotifyFor(nameof(ProfilePicture))]
        public string Image { get; set; }

        /// <summary>
        /// Every Field property starts as a fresh instance and must stay non-null, because its
        /// string shortcut and labels dereference it.
        /// </summary>
        [AlsoNotifyFor(nameof(FirstName), nameof(FullName))]
        public Field FirstNameField { get; set; } = new Field();

        public string FirstName
        {
            get => FirstNameField.Data;
            set
            {
                // Ordinal equality skips the write when the text is unchanged, including null over
                // null, so Data is not reassigned. The same guard is repeated in every shortcut
                // setter below.
                if (string.Equals(FirstName, value, StringComparison.Ordinal))
                    return;

                FirstNameField.Data = value;
            }
        }

        [AlsoNotifyFor(nameof(LastName), nameof(FullName))]
        public Field LastNameField { get; set; } = new Field();

        public string LastName
        {
            get => LastNameField.Data;
            set
            {
                if (string.Equals(LastName, value, StringComparison.Ordinal))
                    return;

                LastNameField.Data = value;
            }
        }

        [AlsoNotifyFor(nameof(Email), nameof(EmailLabel))]
        public Field EmailField { get; set; } = new Field();

        [AlsoNotifyFor(nameof(Occupation), nameof(OccupationLabel))]
        public Field OccupationField { get; set; } = new Field();

        [AlsoNotifyFor(nameof(Organization))]
        public Field OrganizationField { get; set; } = new Field();

        [AlsoNotifyFor(nameof(Phone), nameof(PhoneLabel))]
        public Field PhoneField { get; set; } = new Field();

        [AlsoNotifyFor(nameof(Password))]
        public Field PasswordField { get; set; } = new Field();

        [AlsoNotifyFor(nameof(ConfirmPassword))]
        public Field ConfirmPasswordField { get; set; } = new Field();

        [AlsoNotifyFor(nameof(Country), nameof(CountryLabel))]
        public Field CountryField { get; set; } = new Field();

        [AlsoNotifyFor(nameof(City), nameof(CityLabel), nameof(Location))]
        public Field CityField { get; set; } = new Field();

        [AlsoNotifyFor(nameof(State), nameof(Location))]
        public Field StateField { get; set; } = new Field();

        [AlsoNotifyFor(nameof(SecretQuestionAnswer))]
        public Field QuestionAnswerField { get; set; } = new Field();

        /// <summary>
        /// Uses IsNullOrEmpty, so both null and "" fall back to the "ic_people_secondary" icon
        /// name; any other value is returned as stored.
        /// </summary>
        public string ProfilePicture => string.IsNullOrEmpty(Image) ? "ic_people_secondary" : Image;

        /// <summary>
        /// Needs both parts non-null: "Ada" and "Lee" give "Ada Lee", and a null last name gives
        /// "Name". Empty strings pass the check, so two empties yield a single space.
        /// </summary>
        public string FullName => FirstName == null || LastName == null ? "Name" : FirstName + " " + LastName;

        public string Password
        {
            get => PasswordField.Data;
            set
            {
                if (string.Equals(Password, value, StringComparison.Ordinal))
                    return;

                PasswordField.Data = value;
            }
        }

        public string ConfirmPassword
        {
            get => ConfirmPasswordField.Data;
            set
            {
                if (string.Equals(ConfirmPassword, value, StringComparison.Ordinal))
                    return;

                ConfirmPasswordField.Data = value;
            }
        }

        public string Email
        {
            get => EmailField.Data;
            set
            {
                if (string.Equals(Email, value, StringComparison.Ordinal))
                    return;

                EmailField.Data = value;
            }
        }

        /// <summary>
        /// The labels below test only for null, unlike ProfilePicture, so an empty email shows as
        /// an empty label rather than "Email".
        /// </summary>
        public string EmailLabel => Email == null ? "Email" : Email;

        public string Organization
        {
            get => OrganizationField.Data;
            set
            {
                if (string.Equals(Organization, value, StringComparison.Ordinal))
                    return;

                OrganizationField.Data = value;
            }
        }

        public string Occupation
        {
            get => OccupationField.Data;
            set
            {
                if (string.Equals(Occupation, value, StringComparison.Ordinal))
                    return;

                OccupationField.Data = value;
            }
        }

        /// <summary>
        /// Returns OccupationField.Data, the same value the Occupation getter reads.
        /// </summary>
        public string OccupationLabel => Occupation == null ? "Occupation" : OccupationField.Data;

        public string Phone
        {
            get => PhoneField.Data;
            set
            {
                if (string.Equals(Phone, value, StringComparison.Ordinal))
                    return;

                PhoneField.Data = value;
            }
        }

        /// <summary>
        /// The placeholder keeps a leading plus sign, but a stored number is shown exactly as
        /// entered.
        /// </summary>
        public string PhoneLabel => Phone == null ? "+Phone" : Phone;


        public string Country
        {
            get => CountryField.Data;
            set
            {
                if (string.Equals(Country, value, StringComparison.Ordinal))
                    return;

                CountryField.Data = value;
            }
        }

        public string CountryLabel => Country == null ? "Country" : Country;

        public string City
        {
            get => CityField.Data;
            set
            {
                if (string.Equals(City, value, StringComparison.Ordinal))
                    return;

                CityField.Data = value;
            }
        }

        public string CityLabel => City == null ? "City" : City;

        public string State
        {
            get => StateField.Data;
            set
            {
                if (string.Equals(State, value, StringComparison.Ordinal))
                    return;

                StateField.Data = value;
            }
        }

        /// <summary>
        /// City "Lyon" and State "Rhone" give "Lyon, Rhone"; if either is null the result is
        /// "Location". Both CityField and StateField list Location in AlsoNotifyFor, so it
        /// refreshes when either Field object is replaced.
        /// </summary>
        public string Location => City == null || State == null ? "Location" : City + ", " + State;

        public string SecretQuestionAnswer
        {
            // Unlike the other shortcuts, this getter never returns null; it substitutes
            // placeholder text when no answer is stored.
            get => QuestionAnswerField.Data == null ? "Secret Question Answer" : QuestionAnswerField.Data;
            set
            {
                // The guard compares against the substituted getter, so while Data is null,
                // assigning the exact placeholder text is skipped and Data stays null.
                if (string.Equals(SecretQuestionAnswer, value, StringComparison.Ordinal))
                    return;

                QuestionAnswerField.Data = value;
            }
        }

        /// <summary>
        /// Raised by the PropertyChanged weaver, both from woven setters and for the names listed
        /// in AlsoNotifyFor.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

    }
}
