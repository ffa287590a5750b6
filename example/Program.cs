using System;
using Android.Runtime;
using JalreVo.Droid;
using JalreVo.Helpers;
using Xamarin.Forms.Platform.Android;

// The back end's address comes from the environment, as a device would be pointed at a server.
var apiUrl = Environment.GetEnvironmentVariable("JALREVO_API_URL");
if (!string.IsNullOrEmpty(apiUrl))
{
    Config.JalreVoApiUrl = apiUrl;
    // The stand-in back end also answers the place search.
    Config.GooglePlacesApiUrl = apiUrl;
}

new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
new MainActivity().Launch();
TextScreen.Run(Console.In, Console.Out);
