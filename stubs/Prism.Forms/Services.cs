// Stand-in for Prism.Forms (IPageDialogService): written from the app's calls; not the real package.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        // Parameter names follow the app's named call (AgreementsPageViewModel), not the real package.
        Task<string> DisplayActionSheetAsync(string title, string cancel, string destruction, params string[] otherButtons);
    }

    /// <summary>
    /// Shows dialogs through Xamarin.Forms' own Page.DisplayAlert/DisplayActionSheet on the main page, so the host
    /// (the text screen) sees them as the usual "Xamarin.SendAlert"/"Xamarin.SendActionSheet" messages.
    /// </summary>
    public class PageDialogService : IPageDialogService
    {
        public Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, cancelButton);
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, acceptButton, cancelButton);
        }

        public Task<string> DisplayActionSheetAsync(string title, string cancel, string destruction, params string[] otherButtons)
        {
            return Application.Current.MainPage.DisplayActionSheet(title, cancel, destruction, otherButtons);
        }
    }
}
