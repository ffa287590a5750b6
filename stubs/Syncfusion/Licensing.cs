// Stand-in for Syncfusion.Licensing and Syncfusion.SfChart.XForms (ChartColorCollection): written from
// the app's calls; not the real package.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static bool told;

        // The stand-in has no key it accepts, so the app runs unlicensed, as the vendor's controls
        // do with a key that is not valid (they show a trial notice); it is said once.
        public static void RegisterLicense(string licenseKey)
        {
            if (!told)
            {
                told = true;
                System.Console.WriteLine("Syncfusion: the licence key is not valid; the controls run unlicensed (trial notice).");
            }
        }
    }
}

namespace Syncfusion.SfChart.XForms
{
    // A list of colours, as the app casts the resource back to List<Color>.
    public class ChartColorCollection : List<Color>
    {
    }
}

// src/Views/ContentViews/ActivityPage.*View.cs import these two namespaces (absent from the real package);
// a placeholder type each makes them exist.
namespace Syncfusion.SfListView.XForms
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Syncfusion.SfListView.XForms.Helper
{
    internal static class NamespacePlaceholder
    {
    }
}
