/*
 * Builds the page from its XAML and supplies nested loader classes that produce the views for its
 * member, responsibility and signature templates. Each loader keeps the page as root. The
 * signature loader calls back into the page, which builds a three-row grid bound to a member's
 * signature picture, full name and occupation. Label colours come from the page's resources first
 * and the application's otherwise. The page offers its resources through a private interface for
 * template resource lookup.
 */
using JalreVo.Controllers;
using JalreVo.Helpers;
using JalreVo.Helpers.UserSettingsHelpers;
using JalreVo.Models;
using JalreVo.Models.Response;
using JalreVo.ViewModels;
using JalreVo.Views.ContentViews.AgreementDetails;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.Constants;
using Xamarin.Essentials;
using Prism.Navigation;
using Prism.Ioc;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Prism.Services;
using Syncfusion.SfCalendar.XForms;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using Microcharts;
using SkiaSharp;
using JalreVo.ViewModels.AgreementDetails;

namespace JalreVo.Views
{
	public partial class AgreementDetailsPage : ContentPage, AgreementDetailsPage.IResourcesProvider
	{
		// The bar of Discussion, Edit, History and Timesheet, named in InitializeComponent.
		private StackLayout topMenu;

		public AgreementDetailsPage ()
		{
			InitializeComponent();
		}

		/// <summary>
		/// What the template loaders' resource lookup asks of a parent: Xamarin.Forms keeps its own
		/// interface of this name internal, so the page offers its resources through this one.
		/// </summary>
		private interface IResourcesProvider
		{
			bool IsResourcesCreated { get; }
			ResourceDictionary Resources { get; }
		}

		bool IResourcesProvider.IsResourcesCreated => Resources != null;

		/// <summary>The member cards at the top: photo, name and occupation.</summary>
		private sealed partial class MembersTemplateLoader
		{
			internal AgreementDetailsPage root;
			internal object[] parentValues;
		}

		/// <summary>Each member with responsibilities, read-only, as ResponsibilityViewCell shows them.</summary>
		private sealed class ResponsibilitiesTemplateLoader
		{
			internal AgreementDetailsPage root;
			internal object[] parentValues;

			internal object LoadDataTemplate ()
			{
				// The cell is created only to reach its View; clearing cell.View afterwards
				// releases the view from the throwaway cell before it is returned on its own.
				var cell = new Views.ContentViews.ResponsabilitiesPage.ResponsibilityViewCell();
				var view = cell.View;
				cell.View = null;
				return view;
			}
		}

		/// <summary>The members' signatures above the agree and counter buttons.</summary>
		private sealed class FooterMembersTemplateLoader
		{
			internal AgreementDetailsPage root;
			internal object[] parentValues;

			/// <summary>
			/// Delegates to the page so the signature layout can use the page's resources for its
			/// colour.
			/// </summary>
			internal object LoadDataTemplate () => root.LoadSignatureTemplate();
		}

		private object LoadSignatureTemplate ()
		{
			var grid = new Grid
			{
				RowSpacing = 0,
				Padding = new Thickness(16, 8, 16, 0)
			};
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// The one fixed 120-wide column matches the image's WidthRequest, so the image and
			// both labels share that width, while the Auto rows size to their content.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });

			var signatureImage = new CachedImage
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HeightRequest = 72,
				WidthRequest = 120,
				DownsampleToViewSize = true
			};
			// Binding paths resolve against each item's binding context, not the page.
			signatureImage.SetBinding(CachedImage.SourceProperty, "SignaturePictureForAgreement");
			grid.Children.Add(signatureImage, 0, 0);

			var fullnameLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.End,
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				TextColor = GetPrimaryColor()
			};
			fullnameLabel.SetBinding(Label.TextProperty, "Fullname");
			grid.Children.Add(fullnameLabel, 0, 1);

			var occupationLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				VerticalOptions = LayoutOptions.Start,
				TextColor = GetPrimaryColor()
			};
			occupationLabel.SetBinding(Label.TextProperty, "Occupation");
			grid.Children.Add(occupationLabel, 0, 2);

			return grid;
		}

		private Color GetPrimaryColor ()
		{
			object color;
			// A page-level "Primary" wins over the application's; without either key the fallback
			// indexer throws, and a value that is not a Color fails the cast.
			if (Resources != null && Resources.TryGetValue("Primary", out color))
				return (Color)color;
			return (Color)Xamarin.Forms.Application.Current.Resources["Primary"];
		}
	}
}
