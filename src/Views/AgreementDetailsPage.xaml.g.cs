using FFImageLoading.Cache;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.Controls;
using JalreVo.Helpers;
using JalreVo.Helpers.Behaviors;
using JalreVo.Views.AgreementDetails;
using JalreVo.Views.ContentViews.AgreementDetails;
using JalreVo.Views.ContentViews.ResponsabilitiesPage;

namespace JalreVo.Views
{
    public partial class AgreementDetailsPage : ContentPage
    {
        private void InitializeComponent()
        {
            var agreementDetailTemplateSelector = new AgreementDetailTemplateSelector();
            var resources = new ResourceDictionary();
            resources.Add("AgreementDetailTemplateSelector", agreementDetailTemplateSelector);
            resources.Add("ResponsibilitiesTemplateSelector", new ResponsibilityTemplateSelector());

            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);

            var topMenuLayout = new StackLayout();
            nameScope.RegisterName("topMenu", topMenuLayout);
            if (topMenuLayout.StyleId == null)
            {
                topMenuLayout.StyleId = "topMenu";
            }
            topMenu = topMenuLayout;

            Resources = resources;
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetValue(NavigationPage.BackButtonTitleProperty, "");
            Title = "Preview";

            var content = new StackLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Attachments view, shown while the details tab is not active
            var attachments = new AgreementDetailsAttachments();
            attachments.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsAgreementsDetailsActive", converter: (IValueConverter)FindResource("InverseBoolConverter")));
            attachments.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            content.Children.Add(attachments);

            var listView = new ExtendedListView();
            listView.SetBinding(ListView.ItemsSourceProperty, "AddOnsList");
            listView.HasUnevenRows = true;
            listView.BackgroundColor = Color.White;
            listView.SeparatorVisibility = SeparatorVisibility.None;
            listView.HorizontalOptions = LayoutOptions.FillAndExpand;
            listView.VerticalOptions = LayoutOptions.FillAndExpand;
            listView.ItemTemplate = agreementDetailTemplateSelector;
            listView.SetBinding(VisualElement.IsVisibleProperty, "IsAgreementsDetailsActive");

            // Header
            var header = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            topMenuLayout.Padding = new Thickness(16, 24);
            topMenuLayout.BackgroundColor = (Color)FindResource("Primary");
            topMenuLayout.Orientation = StackOrientation.Horizontal;
            topMenuLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            topMenuLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowBars");

            var discussionItem = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            discussionItem.Behaviors.Add(CreateTappedBehavior("OnDiscussionBoardCommand"));
            discussionItem.Children.Add(CreateMenuIcon("ic_profile_discussion"));
            discussionItem.Children.Add(CreateMenuLabel("Discussion"));
            topMenuLayout.Children.Add(discussionItem);

            var editItem = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            editItem.SetBinding(VisualElement.IsVisibleProperty, "CanEdit");
            editItem.Behaviors.Add(CreateTappedBehavior("OnEditAgreementCommand"));
            editItem.Children.Add(CreateMenuIcon("ic_profile_edit_agreements"));
            var editLabel = CreateMenuLabel("Edit");
            editLabel.Margin = new Thickness(-6, 0, 0, 0);
            editItem.Children.Add(editLabel);
            topMenuLayout.Children.Add(editItem);

            var historyItem = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            historyItem.Behaviors.Add(CreateTappedBehavior("OnUserAgreementsHistoryDetailsCommand"));
            historyItem.Children.Add(CreateMenuIcon("ic_history_secondary"));
            historyItem.Children.Add(CreateMenuLabel("History"));
            topMenuLayout.Children.Add(historyItem);

            var timesheetItem = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            timesheetItem.Behaviors.Add(CreateTappedBehavior("OnTimeSheetCommand"));
            timesheetItem.Children.Add(CreateMenuIcon("ic_profile_timesheet"));
            timesheetItem.Children.Add(CreateMenuLabel("Timesheet"));
            topMenuLayout.Children.Add(timesheetItem);

            header.Children.Add(topMenuLayout);

            // Status bar
            var statusLayout = new StackLayout { Padding = new Thickness(8) };
            statusLayout.SetBinding(VisualElement.BackgroundColorProperty, "StatusColor");
            var statusLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            statusLabel.SetBinding(Label.TextProperty, "StatusOfAgreement");
            statusLabel.SetBinding(Label.TextColorProperty, "StatusTextColor");
            statusLayout.Children.Add(statusLabel);
            header.Children.Add(statusLayout);

            // Segment control
            var segmentGrid = new Grid { ColumnSpacing = 0 };
            segmentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(52) });
            segmentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            segmentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            segmentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var agreementSegment = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 52
            };
            Grid.SetColumn(agreementSegment, 0);
            agreementSegment.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "AGREEMENT",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, -8)
            });
            agreementSegment.Children.Add(new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 1,
                Color = (Color)FindResource("Accent")
            });
            segmentGrid.Children.Add(agreementSegment);

            var segmentSeparator = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1,
                Color = Color.Silver
            };
            Grid.SetColumn(segmentSeparator, 1);
            segmentGrid.Children.Add(segmentSeparator);

            var attachmentsSegment = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 52
            };
            Grid.SetColumn(attachmentsSegment, 2);
            attachmentsSegment.Behaviors.Add(CreateTappedBehavior("OnSegmentControlClickedCommand"));
            attachmentsSegment.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "ATTACHMENTS",
                TextColor = Color.Silver,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, -8)
            });
            attachmentsSegment.Children.Add(new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 1,
                Color = Color.Silver
            });
            segmentGrid.Children.Add(attachmentsSegment);

            header.Children.Add(segmentGrid);

            // Title
            var titleLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)FindResource("LabelTitleLightStyle"),
                Margin = new Thickness(0, 16, 0, 0)
            };
            var titleText = new FormattedString();
            titleText.Spans.Add(new Span
            {
                Text = Translate("AgreementDetailsTitle"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Span))
            });
            titleText.Spans.Add(new Span { Text = Translate("AgreementDetailsTitleBetween") });
            titleLabel.FormattedText = titleText;
            header.Children.Add(titleLabel);

            // Members
            var membersLayout = new ExtendedFlexLayout();
            Grid.SetRow(membersLayout, 0);
            Grid.SetColumn(membersLayout, 0);
            Grid.SetColumnSpan(membersLayout, 2);
            membersLayout.SetBinding(ExtendedFlexLayout.ItemsSourceProperty, "AgreementDetails.Members");
            membersLayout.SetValue(FlexLayout.WrapProperty, FlexWrap.Wrap);
            membersLayout.SetValue(FlexLayout.JustifyContentProperty, FlexJustify.SpaceEvenly);
            membersLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            membersLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            membersLayout.BackgroundColor = Color.Transparent;
            membersLayout.Margin = new Thickness(0, 24, 0, 16);
            membersLayout.SetBinding(VisualElement.HeightRequestProperty, "FlowListHeight");
            var membersTemplateLoader = new MembersTemplateLoader { root = this };
            var membersTemplate = new DataTemplate(membersTemplateLoader.LoadDataTemplate);
            membersTemplateLoader.parentValues = new object[] { membersTemplate, membersLayout, header, listView, content, this };
            membersLayout.SetValue(ExtendedFlexLayout.ItemTemplateProperty, membersTemplate);
            header.Children.Add(membersLayout);

            header.Children.Add(new BoxView
            {
                HeightRequest = 1,
                Color = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(32, 16)
            });

            // Purpose
            header.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)FindResource("Primary"),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = Translate("AgreementDetailsPurposeTitle"),
                Margin = new Thickness(36, 16, 36, 0)
            });

            var purposeLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)FindResource("Primary"),
                Margin = new Thickness(36, 0)
            };
            purposeLabel.SetBinding(Label.TextProperty, "Purpose");
            header.Children.Add(purposeLabel);

            // Timeframe
            header.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Gray,
                Text = Translate("AgreementDetailsTimeframeTitle"),
                Margin = new Thickness(36, 16, 36, 0)
            });

            var timeFrameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)FindResource("Primary"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(36, 0)
            };
            timeFrameLabel.SetBinding(Label.TextProperty, "TimeFrame");
            header.Children.Add(timeFrameLabel);

            // Responsibilities
            var responsibilitiesLayout = new ExtendedFlexLayout();
            responsibilitiesLayout.SetBinding(ExtendedFlexLayout.ItemsSourceProperty, "ResponsibilitiesMembersList");
            responsibilitiesLayout.BackgroundColor = Color.Transparent;
            responsibilitiesLayout.SetValue(FlexLayout.WrapProperty, FlexWrap.Wrap);
            responsibilitiesLayout.SetValue(FlexLayout.DirectionProperty, FlexDirection.Row);
            responsibilitiesLayout.SetValue(FlexLayout.JustifyContentProperty, FlexJustify.SpaceAround);
            responsibilitiesLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            var responsibilitiesTemplateLoader = new ResponsibilitiesTemplateLoader { root = this };
            var responsibilitiesTemplate = new DataTemplate(responsibilitiesTemplateLoader.LoadDataTemplate);
            responsibilitiesTemplateLoader.parentValues = new object[] { responsibilitiesTemplate, responsibilitiesLayout, header, listView, content, this };
            responsibilitiesLayout.SetValue(ExtendedFlexLayout.ItemTemplateProperty, responsibilitiesTemplate);
            header.Children.Add(responsibilitiesLayout);

            listView.Header = header;

            // Footer
            var footer = new StackLayout { Spacing = 0 };

            var signatureLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)FindResource("Primary"),
                Margin = new Thickness(32, 16)
            };
            signatureLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowSignatureText");
            var signatureText = new FormattedString();
            signatureText.Spans.Add(new Span
            {
                Text = "Both parties accepted the terms of the agreement on the following date:\n",
                FontAttributes = FontAttributes.Bold
            });
            var activatedDateSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Span))
            };
            activatedDateSpan.SetBinding(Span.TextProperty, "AgreementDetails.ActivatedDate");
            signatureText.Spans.Add(activatedDateSpan);
            signatureLabel.FormattedText = signatureText;
            footer.Children.Add(signatureLabel);

            var actionsGrid = new Grid { Padding = new Thickness(16, 8, 16, 16) };
            actionsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            actionsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var footerMembersLayout = new ExtendedFlexLayout();
            Grid.SetRow(footerMembersLayout, 0);
            Grid.SetColumn(footerMembersLayout, 0);
            Grid.SetColumnSpan(footerMembersLayout, 2);
            footerMembersLayout.SetBinding(ExtendedFlexLayout.ItemsSourceProperty, "AgreementDetails.Members");
            footerMembersLayout.SetValue(FlexLayout.WrapProperty, FlexWrap.Wrap);
            footerMembersLayout.SetValue(FlexLayout.JustifyContentProperty, FlexJustify.SpaceEvenly);
            footerMembersLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            footerMembersLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            footerMembersLayout.BackgroundColor = Color.Transparent;
            footerMembersLayout.Margin = new Thickness(0, 24, 0, 16);
            footerMembersLayout.SetBinding(VisualElement.HeightRequestProperty, "FlowListHeight");
            var footerMembersTemplateLoader = new FooterMembersTemplateLoader { root = this };
            var footerMembersTemplate = new DataTemplate(footerMembersTemplateLoader.LoadDataTemplate);
            footerMembersTemplateLoader.parentValues = new object[] { footerMembersTemplate, footerMembersLayout, actionsGrid, footer, listView, content, this };
            footerMembersLayout.SetValue(ExtendedFlexLayout.ItemTemplateProperty, footerMembersTemplate);
            actionsGrid.Children.Add(footerMembersLayout);

            var signButton = CreateActionButton("SignButton", "Green", "OnAgreeCommand", "IsWaitingAndCreator");
            Grid.SetRow(signButton, 1);
            Grid.SetColumn(signButton, 0);
            Grid.SetColumnSpan(signButton, 2);
            actionsGrid.Children.Add(signButton);

            var agreeButton = CreateActionButton("AgreeButton", "Green", "OnAgreeCommand", "IsWaitingAndDefault");
            Grid.SetRow(agreeButton, 1);
            Grid.SetColumn(agreeButton, 0);
            actionsGrid.Children.Add(agreeButton);

            var counterButton = CreateActionButton("CounterButton", "Red", "OnCounterCommand", "IsWaitingAndDefault");
            Grid.SetRow(counterButton, 1);
            Grid.SetColumn(counterButton, 1);
            actionsGrid.Children.Add(counterButton);

            footer.Children.Add(actionsGrid);

            var publishButton = new Button
            {
                Style = (Style)FindResource("ButtonStyle"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(16),
                Text = Translate("PublishButton")
            };
            publishButton.SetBinding(VisualElement.IsVisibleProperty, "IsAvailableToPublish");
            publishButton.SetBinding(Button.CommandProperty, "OnPublishCommand");
            footer.Children.Add(publishButton);

            var suspendLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = (Color)FindResource("Red"),
                Padding = new Thickness(16)
            };
            suspendLayout.SetBinding(VisualElement.IsVisibleProperty, "IsAbleToSuspend");
            var suspendLabel = new Label
            {
                Text = "SUSPEND",
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            suspendLabel.Behaviors.Add(CreateTappedBehavior("OnSuspendCommand"));
            suspendLayout.Children.Add(suspendLabel);
            footer.Children.Add(suspendLayout);

            var leaveLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = (Color)FindResource("Primary"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(16)
            };
            leaveLayout.SetBinding(VisualElement.IsVisibleProperty, "IsMemberAndCanLeave");
            leaveLayout.Behaviors.Add(CreateTappedBehavior("OnDisagreeCommand"));
            leaveLayout.Children.Add(new CachedImage
            {
                HeightRequest = 24,
                WidthRequest = 24,
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                CacheType = CacheType.None,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_close_secondary")
            });
            leaveLayout.Children.Add(new Label
            {
                Text = "LEAVE",
                TextColor = (Color)FindResource("Secondary"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(8, 0)
            });
            footer.Children.Add(leaveLayout);

            listView.Footer = footer;

            content.Children.Add(listView);
            Content = content;
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static ViewTappedButtonBehavior CreateTappedBehavior(string commandPath)
        {
            var behavior = new ViewTappedButtonBehavior();
            behavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, commandPath);
            return behavior;
        }

        private static CachedImage CreateMenuIcon(string source)
        {
            return new CachedImage
            {
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                DownsampleToViewSize = true,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(source)
            };
        }

        private Label CreateMenuLabel(string text)
        {
            return new Label
            {
                Text = text,
                TextColor = (Color)FindResource("Secondary"),
                HorizontalTextAlignment = TextAlignment.Center
            };
        }

        private Button CreateActionButton(string textKey, string colorKey, string commandPath, string visibilityPath)
        {
            var button = new Button
            {
                Text = Translate(textKey),
                HeightRequest = 48,
                WidthRequest = 10,
                HorizontalOptions = LayoutOptions.Fill,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = (Color)FindResource(colorKey),
                Margin = new Thickness(16, 16)
            };
            button.SetBinding(Button.CommandProperty, commandPath);
            button.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            return button;
        }
    }
}
