// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: written from the app's
// MainActivity and Xamarin.Forms 5's public application API; not the real platform.
using System.Linq;
using global::Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>The activity that hosts a Forms application; the text screen is its window.</summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private global::Xamarin.Forms.Application application;
        private bool paused;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>As the real platform: the app becomes current, starts, and is shown.</summary>
        protected void LoadApplication(global::Xamarin.Forms.Application application)
        {
            this.application = application;
            global::Xamarin.Forms.Application.SetCurrentApplication(application);
            TextScreen.Attach(this);
            application.SendStart();
        }

        protected override void OnPause()
        {
            base.OnPause();
            paused = true;
            application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused)
            {
                paused = false;
                application?.SendResume();
            }
        }

        /// <summary>The hardware back button: the app's pages handle it first, else the activity closes.</summary>
        public override void OnBackPressed()
        {
            if (!SendBackButtonPressed(application))
            {
                base.OnBackPressed();
                TextScreen.Note("app closed");
            }
        }

        /// <summary>A modal page gets back first (and is popped when it does not handle it), then the main page.</summary>
        internal static bool SendBackButtonPressed(global::Xamarin.Forms.Application application)
        {
            var mainPage = application?.MainPage;
            if (mainPage == null)
            {
                return false;
            }
            var modal = mainPage.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    mainPage.Navigation.PopModalAsync();
                }
                return true;
            }
            return mainPage.SendBackButtonPressed();
        }
    }
}
