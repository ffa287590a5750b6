/*
 * Shows another user's profile from the object passed in navigation. OnNavigatedTo stores it as
 * Contact and copies its name, username, occupation, organization, phone and picture into a new
 * UserProfile for the shared person view. The counter properties read straight from Contact and
 * raise nothing themselves, so the Contact setter raises all four whenever a different object is
 * assigned.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Models.Requests;
using JalreVo.Helpers;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// A contact's profile, shown from the row the people list hands over; there is no server
    /// call for another user's profile, so the row's own fields and counters are shown.
    /// </summary>
    public class UserContactProfilePageViewModel : PersonBaseViewModel, INavigatedAware
    {
        #region Properties

        private UserContactGetRequest _contact = new UserContactGetRequest();
        public UserContactGetRequest Contact
        {
            get => _contact;
            set
            {
                // SetProperty returns false when the same object is assigned, and the counters are
                // then not raised again.
                if (!SetProperty(ref _contact, value))
                    return;
                foreach (var name in new[] { nameof(ResponseTime), nameof(AgreementsCounter), nameof(DiscussionCounter), nameof(ExecutedCounters) })
                    RaisePropertyChanged(name);
            }
        }

        public float ResponseTime => Contact.AverageResponseTime;

        public int AgreementsCounter => Contact.AgreementsCounter;

        /// <summary>
        /// The discussion count is the contact's MessagesCounter, and the executed count is its
        /// plain Counter.
        /// </summary>
        public int DiscussionCounter => Contact.MessagesCounter;

        public int ExecutedCounters => Contact.Counter;

        #endregion

        #region Constructors
        public UserContactProfilePageViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs,
            IPageDialogService pageDialogService)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            Analytics.TrackEvent("User Navigated to User Contact Profile Page");
        }
        #endregion

        #region Interface Implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// The people list passes the tapped row as "UserContactProfile".
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // If the key is missing or holds another type, the pattern fails and the page keeps
            // its empty default contact.
            if (!(parameters[NavigationDataConstants.UserContactProfile] is UserContactGetRequest contact))
                return;

            Contact = contact;
            var profile = new Models.UserProfile { Image = contact.ProfilePicture };
            profile.FirstNameField.Data = contact.Firstname;
            profile.LastNameField.Data = contact.Surname;
            // The contact's Username goes into the e-mail field.
            profile.EmailField.Data = contact.Username;
            profile.OccupationField.Data = contact.Occupation;
            profile.OrganizationField.Data = contact.Organization;
            profile.PhoneField.Data = contact.PhoneNumber;
            // The profile is filled completely before it is assigned to UserProfile.
            UserProfile = profile;
        }

        #endregion
    }
}
