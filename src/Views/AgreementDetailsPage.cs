/*
 * Builds in code the view for one entry of a members list: a grid with one 120-unit column and
 * three auto-height rows holding a photo, a full name and an occupation. LoadDataTemplate creates
 * a new grid on each call and binds its children to item properties by name, so each grid shows
 * whichever item becomes its binding context. Colors and the converter come from
 * GetStaticResource, which checks parent resource providers before the application resources and
 * throws if no source has the key.
 */
using System.Collections.Generic;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalreVo.Views
{
    public partial class AgreementDetailsPage
    {
        private sealed partial class MembersTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    RowSpacing = 0d,
                    Padding = new Thickness(16d, 8d, 16d, 0d)
                };
                // Gives each generated grid its own name scope, so names registered inside one
                // item cannot clash with those in another item.
                NameScope.SetNameScope(grid, new NameScope());
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120d) });

                // The placeholder and the profile image share cell row 0, column 0;
                // HasProfilePicture picks which one is visible.
                var placeholderImage = new CachedImage
                {
                    HeightRequest = 72d,
                    WidthRequest = 72d,
                    CacheType = CacheType.None,
                    LoadingPlaceholder = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_people_light"),
                    DownsampleToViewSize = true
                };
                Grid.SetRow(placeholderImage, 0);
                Grid.SetColumn(placeholderImage, 0);
                placeholderImage.SetBinding(CachedImage.SourceProperty, "AgreementDetailsPlaceHolder");
                // The inverse converter makes this image visible only when HasProfilePicture is
                // false. For example, false shows this placeholder and hides the profile image;
                // true does the opposite.
                placeholderImage.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("HasProfilePicture", converter: (IValueConverter)GetStaticResource("InverseBoolConverter")));
                grid.Children.Add(placeholderImage);

                // CacheType.None keeps loaded pictures out of the image cache.
                // DownsampleToViewSize decodes each picture near the 72x72 request rather than at
                // full size.
                var profileImage = new CachedImage
                {
                    CacheType = CacheType.None,
                    LoadingPlaceholder = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_people_light"),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 72d,
                    WidthRequest = 72d,
                    DownsampleToViewSize = true
                };
                Grid.SetRow(profileImage, 0);
                Grid.SetColumn(profileImage, 0);
                profileImage.SetBinding(CachedImage.SourceProperty, "Picture");
                profileImage.SetBinding(VisualElement.IsVisibleProperty, "HasProfilePicture");
                // Crops the bound picture to a round shape when it is drawn.
                profileImage.Transformations.Add(new RoundedTransformation());
                grid.Children.Add(profileImage);

                // Anchored to the bottom of row 1, while the occupation label is anchored to the
                // top of row 2, so the two lines sit together.
                var fullnameLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.End,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    TextColor = (Color)GetStaticResource("Primary")
                };
                Grid.SetRow(fullnameLabel, 1);
                Grid.SetColumn(fullnameLabel, 0);
                fullnameLabel.SetBinding(Label.TextProperty, "Fullname");
                grid.Children.Add(fullnameLabel);

                var occupationLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalOptions = LayoutOptions.Start,
                    TextColor = (Color)GetStaticResource("Primary")
                };
                Grid.SetRow(occupationLabel, 2);
                Grid.SetColumn(occupationLabel, 0);
                occupationLabel.SetBinding(Label.TextProperty, "Occupation");
                grid.Children.Add(occupationLabel);

                return grid;
            }

            /// <summary>
            /// Looks up the key in parentValues in order when that collection is set, then in
            /// Application.Current.Resources, and returns the first match.
            /// </summary>
            private object GetStaticResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        var provider = parent as IResourcesProvider;
                        // Skips parents that do not provide resources, whose dictionary has not
                        // been created yet, or that lack the key.
                        if (provider != null && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                // Reached when no source has the key, including when Application.Current is null.
                // A missing "Primary" key would make LoadDataTemplate throw before it returns a
                // grid.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
