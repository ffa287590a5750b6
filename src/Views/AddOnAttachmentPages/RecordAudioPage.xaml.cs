/*
 * Xamarin.Forms page with no behaviour beyond its XAML-defined layout.
 */
namespace JalreVo.Views.AddOnAttachmentPages
{
	public partial class RecordAudioPage : Xamarin.Forms.ContentPage
	{
		public RecordAudioPage()
		{
			// Named XAML elements stay null until this call.
			this.InitializeComponent();
		}
	}
}
