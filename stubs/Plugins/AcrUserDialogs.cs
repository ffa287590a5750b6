// Stand-in for Acr.UserDialogs: written from the app's calls; not the real package.
// Toasts and the loading mask go to the text screen as MessagingCenter signals; prompts go through
// Xamarin.Forms' own Page.DisplayPromptAsync on the main page (the screen answers them).
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Gradient,
        Clear,
        None
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }

        public string Text { get; }

        public string Value => Text;
    }

    public interface IUserDialogs
    {
        void Toast(string title, TimeSpan? dismissTimer = null);

        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();

        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "");
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogsImplementation();
    }

    internal class UserDialogsImplementation : IUserDialogs
    {
        public void Toast(string title, TimeSpan? dismissTimer = null)
        {
            MessagingCenter.Send<object, string>(this, "Acr.UserDialogs.Toast", title);
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            MessagingCenter.Send<object, string>(this, "Acr.UserDialogs.ShowLoading", title ?? "");
        }

        public void HideLoading()
        {
            MessagingCenter.Send<object>(this, "Acr.UserDialogs.HideLoading");
        }

        public async Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "")
        {
            // Xamarin.Forms answers null when the prompt is cancelled.
            var text = await Application.Current.MainPage.DisplayPromptAsync(title, message, okText ?? "OK", cancelText ?? "Cancel", placeholder);
            return new PromptResult(text != null, text ?? "");
        }
    }
}
