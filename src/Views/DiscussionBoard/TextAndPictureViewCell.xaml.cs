/*
 * Code-behind for a message cell that loads its XAML layout, then sets the profile picture's cache
 * duration to three seconds.
 */
namespace JalreVo.Views.DiscussionBoard {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    public partial class TextAndPictureViewCell : global::Xamarin.Forms.ViewCell {
        
        public TextAndPictureViewCell() {
            this.InitializeComponent();
            userProfilePicture.CacheDuration = TimeSpan.FromSeconds(3);
        }
    }
}
