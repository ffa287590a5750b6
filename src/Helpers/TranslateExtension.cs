/*
 * XAML markup extension that turns the resource key in Text into its string for the current
 * culture. It falls back to the key itself when no entry exists, and to an empty string when Text
 * is null.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Helpers
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        static string ResourceId = Device.RuntimePlatform == "Android" ?
        "JalreVo.Droid.AppResources" : "JalreVo.iOS.AppResources";

        /// <summary>
        /// Built once, on the first lookup, from this assembly using the platform-chosen resource
        /// base name.
        /// </summary>
        static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(
            () => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return "";
            }

            string translation = resmgr.Value.GetString(Text, CultureInfo.CurrentCulture);

            if (translation == null)
            {
                translation = Text;
            }

            return translation;
        }
    }
}
