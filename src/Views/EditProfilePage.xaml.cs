/*
 * Builds the profile editing page in code, binding its fields and commands to the binding context
 * and switching to a confirmation panel once the profile is submitted.
 */
namespace JalreVo.Views {
	using FFImageLoading.Cache;
	using FFImageLoading.Forms;
	using FFImageLoading.Transformations;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	
	public partial class EditProfilePage : Xamarin.Forms.ContentPage {
		
		/// <summary>
		/// The form and the confirmation panel share grid cell 0,0; IsSubmitted shows one and its
		/// inverse shows the other. The state picker appears only when the chosen country equals
		/// the translated "UnitedStates" text.
		/// </summary>
		private void InitializeComponent() {
			Style = (Xamarin.Forms.Style)GetResource("ContentPageDarkWithoutPadding");
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

			Grid rootGrid = new Grid();
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			// Edit form, shown until the profile has been submitted
			StackLayout formLayout = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 16d
			};
			Grid.SetRow(formLayout, 0);
			Grid.SetColumn(formLayout, 0);
			formLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSubmitted", converter: (IValueConverter)GetResource("InverseBoolConverter")));

			Button cancelButton = new Button {
				Style = (Xamarin.Forms.Style)GetResource("ButtonStyleTransparentDark"),
				Text = Translate("CancelButton"),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Margin = new Thickness(16d)
			};
			cancelButton.SetBinding(Button.CommandProperty, "OnCancelCommand");
			formLayout.Children.Add(cancelButton);

			ScrollView scrollView = new ScrollView {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			Grid detailsGrid = new Grid { ColumnSpacing = 0d };
			for (int row = 0; row < 18; row++) {
				detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}
			detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			Label titleLabel = new Label {
				Style = (Xamarin.Forms.Style)GetResource("LabelSubheadingDarkStyle"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = Translate("UpdateUserProfileTitle")
			};
			Grid.SetRow(titleLabel, 0);
			Grid.SetColumn(titleLabel, 0);
			detailsGrid.Children.Add(titleLabel);

			CachedImage profileImage = new CachedImage {
				DownsampleToViewSize = true,
				CacheType = CacheType.None,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HeightRequest = 120d,
				WidthRequest = 120d,
				Margin = new Thickness(0d, 8d, 0d, 8d)
			};
			Grid.SetRow(profileImage, 1);
			Grid.SetColumn(profileImage, 0);
			profileImage.SetBinding(CachedImage.SourceProperty, "UserProfile.ProfilePicture");
			profileImage.Transformations.Add(new RoundedTransformation());
			profileImage.StyleId = "profileImage";
			Helpers.Behaviors.ViewTappedButtonBehavior choosePhotoBehavior = new Helpers.Behaviors.ViewTappedButtonBehavior();
			choosePhotoBehavior.SetBinding(Helpers.Behaviors.ViewTappedButtonBehavior.CommandProperty, "OnChoosePhotoCommand");
			profileImage.Behaviors.Add(choosePhotoBehavior);
			detailsGrid.Children.Add(profileImage);

			Label changePictureLabel = new Label {
				Style = (Xamarin.Forms.Style)GetResource("LabelSubheadingDarkStyle"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = Translate("ChangeProfilePicture"),
				TextColor = Color.White,
				Margin = new Thickness(0d, 0d, 0d, 24d)
			};
			Grid.SetRow(changePictureLabel, 2);
			Grid.SetColumn(changePictureLabel, 0);
			detailsGrid.Children.Add(changePictureLabel);

			Controls.CustomEntry firstNameEntry = new Controls.CustomEntry {
				HorizontalTextAlignment = TextAlignment.Center,
				Style = (Xamarin.Forms.Style)GetResource("EntryDarkRegisterStyle"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = Translate("Firstname"),
				Margin = new Thickness(16d, 0d)
			};
			Grid.SetRow(firstNameEntry, 4);
			Grid.SetColumn(firstNameEntry, 0);
			firstNameEntry.SetValue(Controls.CustomEntry.BorderErrorColorProperty, Color.Red);
			firstNameEntry.SetBinding(Entry.TextProperty, "UserProfile.FirstName");
			firstNameEntry.SetBinding(Controls.CustomEntry.ErrorTextProperty, "UserProfile.FirstNameField.NotValidMessageError");
			firstNameEntry.SetBinding(Controls.CustomEntry.IsBorderErrorVisibleProperty, new Binding("UserProfile.FirstNameField.IsNotValid", BindingMode.TwoWay));
			firstNameEntry.Behaviors.Add(new Helpers.Behaviors.EmptyEntryValidatorBehavior());
			detailsGrid.Children.Add(firstNameEntry);

			Controls.CustomEntry lastNameEntry = new Controls.CustomEntry {
				HorizontalTextAlignment = TextAlignment.Center,
				Style = (Xamarin.Forms.Style)GetResource("EntryDarkRegisterStyle"),
				Placeholder = Translate("Lastname"),
				Margin = new Thickness(16d, 0d)
			};
			Grid.SetRow(lastNameEntry, 5);
			Grid.SetColumn(lastNameEntry, 0);
			lastNameEntry.SetValue(Controls.CustomEntry.BorderErrorColorProperty, Color.Red);
			lastNameEntry.SetBinding(Entry.TextProperty, "UserProfile.LastName");
			lastNameEntry.SetBinding(Controls.CustomEntry.ErrorTextProperty, "UserProfile.LastNameField.NotValidMessageError");
			lastNameEntry.SetBinding(Controls.CustomEntry.IsBorderErrorVisibleProperty, new Binding("UserProfile.LastNameField.IsNotValid", BindingMode.TwoWay));
			lastNameEntry.Behaviors.Add(new Helpers.Behaviors.EmptyEntryValidatorBehavior());
			detailsGrid.Children.Add(lastNameEntry);

			Controls.CustomSfAutoComplete occupationAutoComplete = new Controls.CustomSfAutoComplete {
				HeightRequest = 40d,
				Margin = new Thickness(16d, 0d)
			};
			Grid.SetRow(occupationAutoComplete, 7);
			Grid.SetColumn(occupationAutoComplete, 0);
			occupationAutoComplete.SetValue(Controls.CustomSfAutoComplete.CenterTextProperty, true);
			occupationAutoComplete.SetBinding(global::Syncfusion.SfAutoComplete.XForms.SfAutoComplete.DataSourceProperty, "Occupations");
			occupationAutoComplete.SetBinding(global::Syncfusion.SfAutoComplete.XForms.SfAutoComplete.SelectedValueProperty, new Binding("Occupation", BindingMode.TwoWay));
			occupationAutoComplete.SetBinding(global::Syncfusion.SfAutoComplete.XForms.SfAutoComplete.SelectedItemProperty, new Binding("Occupation", BindingMode.TwoWay));
			occupationAutoComplete.SetValue(global::Syncfusion.SfAutoComplete.XForms.SfAutoComplete.WatermarkProperty, Translate("Occupation"));
			occupationAutoComplete.SetValue(global::Syncfusion.SfAutoComplete.XForms.SfAutoComplete.TextColorProperty, Color.White);
			occupationAutoComplete.SetValue(global::Syncfusion.SfAutoComplete.XForms.SfAutoComplete.ClearButtonColorProperty, Color.White);
			occupationAutoComplete.SetValue(global::Syncfusion.SfAutoComplete.XForms.SfAutoComplete.WatermarkColorProperty, Color.White);
			occupationAutoComplete.SetValue(global::Syncfusion.SfAutoComplete.XForms.SfAutoComplete.DropDownItemHeightProperty, 40d);
			occupationAutoComplete.SetValue(global::Syncfusion.SfAutoComplete.XForms.SfAutoComplete.SuggestionBoxPlacementProperty, global::Syncfusion.SfAutoComplete.XForms.SuggestionBoxPlacement.Bottom);
			occupationAutoComplete.SetValue(global::Syncfusion.SfAutoComplete.XForms.SfAutoComplete.BorderColorProperty, Color.White);
			detailsGrid.Children.Add(occupationAutoComplete);

			Controls.CustomPicker countryPickerView = new Controls.CustomPicker();
			Controls.CustomPicker statePickerView = new Controls.CustomPicker();
			this.countryPicker = countryPickerView;
			this.statePicker = statePickerView;

			countryPickerView.BackgroundColor = Color.Transparent;
			countryPickerView.Style = (Xamarin.Forms.Style)GetResource("PickerRegisterStyle");
			Grid.SetRow(countryPickerView, 8);
			Grid.SetColumn(countryPickerView, 0);
			countryPickerView.SetValue(Controls.CustomPicker.BorderColorProperty, Color.White);
			countryPickerView.HorizontalOptions = LayoutOptions.FillAndExpand;
			countryPickerView.Title = Translate("Country");
			countryPickerView.SetBinding(Picker.ItemsSourceProperty, "Countries");
			countryPickerView.SetBinding(Picker.SelectedItemProperty, "Country");
			countryPickerView.SetValue(Controls.CustomPicker.BorderErrorColorProperty, Color.Red);
			countryPickerView.TextColor = Color.White;
			countryPickerView.SetBinding(Controls.CustomPicker.ErrorTextProperty, "User.Country.NotValidMessageError");
			countryPickerView.SetBinding(Controls.CustomPicker.IsBorderErrorVisibleProperty, new Binding("User.Country.IsNotValid", BindingMode.TwoWay));
			countryPickerView.Margin = new Thickness(16d, 0d);
			DataTrigger stateVisibleTrigger = new DataTrigger(typeof(Controls.CustomPicker)) {
				Binding = new Binding("IsVisible", source: statePickerView),
				Value = "True"
			};
			stateVisibleTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(16d, 0d, 16d, 0d) });
			countryPickerView.Triggers.Add(stateVisibleTrigger);
			detailsGrid.Children.Add(countryPickerView);

			statePickerView.BackgroundColor = Color.Transparent;
			statePickerView.Style = (Xamarin.Forms.Style)GetResource("PickerRegisterStyle");
			Grid.SetRow(statePickerView, 9);
			Grid.SetColumn(statePickerView, 0);
			statePickerView.IsVisible = false;
			statePickerView.SetValue(Controls.CustomPicker.BorderColorProperty, Color.White);
			statePickerView.HorizontalOptions = LayoutOptions.FillAndExpand;
			statePickerView.Title = Translate("State");
			statePickerView.SetBinding(Picker.ItemsSourceProperty, "States");
			statePickerView.SetBinding(Picker.SelectedItemProperty, "State");
			statePickerView.SetValue(Controls.CustomPicker.BorderErrorColorProperty, Color.Red);
			statePickerView.TextColor = Color.White;
			statePickerView.SetBinding(Controls.CustomPicker.ErrorTextProperty, "User.State.NotValidMessageError");
			statePickerView.SetBinding(Controls.CustomPicker.IsBorderErrorVisibleProperty, new Binding("User.State.IsNotValid", BindingMode.TwoWay));
			statePickerView.Margin = new Thickness(16d, 0d);
			DataTrigger unitedStatesTrigger = new DataTrigger(typeof(Controls.CustomPicker)) {
				Binding = new Binding("SelectedItem", source: countryPickerView),
				Value = Translate("UnitedStates")
			};
			unitedStatesTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
			unitedStatesTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(16d, 0d) });
			statePickerView.Triggers.Add(unitedStatesTrigger);
			detailsGrid.Children.Add(statePickerView);

			Controls.CustomEntry cityEntry = new Controls.CustomEntry {
				HorizontalTextAlignment = TextAlignment.Center,
				Style = (Xamarin.Forms.Style)GetResource("EntryDarkRegisterStyle"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = Translate("City"),
				Keyboard = Keyboard.Default,
				Margin = new Thickness(16d, 0d)
			};
			Grid.SetRow(cityEntry, 10);
			Grid.SetColumn(cityEntry, 0);
			cityEntry.SetBinding(Entry.TextProperty, "UserProfile.CityField.Data");
			detailsGrid.Children.Add(cityEntry);

			Controls.CustomEntry phoneEntry = new Controls.CustomEntry {
				HorizontalTextAlignment = TextAlignment.Center,
				Style = (Xamarin.Forms.Style)GetResource("EntryDarkRegisterStyle"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = Translate("Phone"),
				Keyboard = Keyboard.Telephone,
				Margin = new Thickness(16d, 0d)
			};
			Grid.SetRow(phoneEntry, 11);
			Grid.SetColumn(phoneEntry, 0);
			phoneEntry.SetValue(Controls.CustomEntry.BorderErrorColorProperty, Color.Red);
			phoneEntry.SetBinding(Entry.TextProperty, "UserProfile.Phone");
			phoneEntry.SetBinding(Controls.CustomEntry.ErrorTextProperty, "UserProfile.PhoneField.NotValidMessageError");
			phoneEntry.SetBinding(Controls.CustomEntry.IsBorderErrorVisibleProperty, new Binding("UserProfile.PhoneField.IsNotValid", BindingMode.TwoWay));
			phoneEntry.Behaviors.Add(new Helpers.Behaviors.EmptyEntryValidatorBehavior());
			detailsGrid.Children.Add(phoneEntry);

			Button saveButton = new Button {
				Style = (Xamarin.Forms.Style)GetResource("ButtonStyle"),
				Text = Translate("SaveChangesButton"),
				Margin = new Thickness(0d, 16d, 0d, 0d)
			};
			Grid.SetRow(saveButton, 12);
			Grid.SetColumn(saveButton, 0);
			saveButton.SetBinding(Button.CommandProperty, "OnSaveProfileCommand");
			detailsGrid.Children.Add(saveButton);

			StackLayout changePasswordLayout = new StackLayout {
				Orientation = StackOrientation.Vertical,
				Margin = new Thickness(0d, 16d, 0d, 0d)
			};
			Grid.SetRow(changePasswordLayout, 13);
			Grid.SetColumn(changePasswordLayout, 0);
			Label changePasswordLabel = new Label {
				Style = (Xamarin.Forms.Style)GetResource("LabelActionAccentStyle"),
				FontSize = 14d,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				Text = Translate("ChangePassword")
			};
			Helpers.Behaviors.ViewTappedButtonBehavior changePasswordBehavior = new Helpers.Behaviors.ViewTappedButtonBehavior();
			changePasswordBehavior.SetBinding(Helpers.Behaviors.ViewTappedButtonBehavior.CommandProperty, "OnChangePasswordCommand");
			changePasswordLabel.Behaviors.Add(changePasswordBehavior);
			changePasswordLayout.Children.Add(changePasswordLabel);
			detailsGrid.Children.Add(changePasswordLayout);

			Label signatureTitleLabel = new Label {
				Style = (Xamarin.Forms.Style)GetResource("LabelSubheadingDarkStyle"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = Translate("EditUserProfileSignatureTitle"),
				Margin = new Thickness(0d, 16d, 0d, 0d)
			};
			Grid.SetRow(signatureTitleLabel, 14);
			Grid.SetColumn(signatureTitleLabel, 0);
			detailsGrid.Children.Add(signatureTitleLabel);

			CachedImage signatureImage = new CachedImage {
				DownsampleToViewSize = true,
				HeightRequest = 100d,
				CacheType = CacheType.None,
				Aspect = Aspect.AspectFit,
				BackgroundColor = Color.White,
				Margin = new Thickness(16d)
			};
			this.image = signatureImage;
			Grid.SetRow(signatureImage, 15);
			Grid.SetColumn(signatureImage, 0);
			signatureImage.SetBinding(CachedImage.SourceProperty, "UserProfileGetRequest.Signature");
			Helpers.Behaviors.ViewTappedButtonBehavior editSignatureBehavior = new Helpers.Behaviors.ViewTappedButtonBehavior();
			editSignatureBehavior.SetBinding(Helpers.Behaviors.ViewTappedButtonBehavior.CommandProperty, "OnEditSignatureCommand");
			signatureImage.Behaviors.Add(editSignatureBehavior);
			detailsGrid.Children.Add(signatureImage);

			scrollView.Content = detailsGrid;
			formLayout.Children.Add(scrollView);
			rootGrid.Children.Add(formLayout);

			// Confirmation shown after the profile has been submitted
			StackLayout successLayout = new StackLayout();
			Grid.SetRow(successLayout, 0);
			Grid.SetColumn(successLayout, 0);
			successLayout.SetBinding(VisualElement.IsVisibleProperty, "IsSubmitted");

			Image logoImage = new Image {
				Source = "jalrevo_logo",
				WidthRequest = 120d,
				HeightRequest = 120d,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness(0d, 72d, 0d, 48d)
			};
			successLayout.Children.Add(logoImage);

			Label successLabel = new Label {
				Style = (Xamarin.Forms.Style)GetResource("LabelSubheadingDarkStyle"),
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Text = Translate("UpdateSuccessUserProfileTitle"),
				Margin = new Thickness(0d, 0d, 0d, 24d)
			};
			successLayout.Children.Add(successLabel);

			Button doneButton = new Button {
				Style = (Xamarin.Forms.Style)GetResource("ButtonStyleTransparentDark"),
				Text = Translate("DoneButton"),
				TextColor = Color.White
			};
			doneButton.SetBinding(Button.CommandProperty, "OnDoneCommand");
			successLayout.Children.Add(doneButton);

			rootGrid.Children.Add(successLayout);

			Content = rootGrid;
		}

		private static object GetResource(string key) {
			return Application.Current.Resources[key];
		}

		/// <summary>
		/// Resolves the key through TranslateExtension, passing a null service provider.
		/// </summary>
		private static string Translate(string key) {
			return (string)((IMarkupExtension)new Helpers.TranslateExtension { Text = key }).ProvideValue(null);
		}
	}
}
