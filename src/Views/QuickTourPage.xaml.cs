/*
 * Reacts to each carousel page change: only the Finish step shows the finish buttons in place of
 * the skip view, and on Android the background is white for Step2, else the Primary resource
 * color. Welcome sets white on every platform.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalreVo.Helpers;

namespace JalreVo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QuickTourPage : ContentPage
	{
		public QuickTourPage()
		{
			InitializeComponent();

			CarouselQuicktour.CurrentItemChanged += (sender, args) =>
			{
				var item = args.CurrentItem as Models.QuickTourItem;
				// Items that are not a QuickTourItem leave the buttons and background unchanged.
				if (item == null) return;

				if (!item.Step.Equals(QuickTourStep.Welcome))
				{
					if (Device.RuntimePlatform == Device.Android)
					{
						CarouselQuicktour.BackgroundColor =
							item.Step.Equals(QuickTourStep.Step2) ?
							Color.White : (Color)Application.Current.Resources["Primary"];
					}

					if (item.Step.Equals(QuickTourStep.Finish))
						SetFinishButtonsVisible(true);
					else
						SetFinishButtonsVisible(false);
				}
				else
				{
					SetFinishButtonsVisible(false);
					CarouselQuicktour.BackgroundColor = Color.White;
				}
			};
		}

		/// <summary>
		/// ShowButtons and SkipView always take opposite visibility.
		/// </summary>
		void SetFinishButtonsVisible(bool show){
			ShowButtons.IsVisible = show;
			SkipView.IsVisible = !show;
		}
	}
}
