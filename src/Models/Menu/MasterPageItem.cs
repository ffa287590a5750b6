using Xamarin.Forms;

namespace JalreVo.Models.Menu
{
    /// <summary>
    /// One row of the side menu. PageName is the Prism URI opened in the detail; a null PageName
    /// marks the sign-out row.
    /// </summary>
    public class MasterPageItem
    {
        public string Title { get; set; }

        public Color TextColor { get; set; } = Color.White;

        public Color BackgroundColor { get; set; } = Color.Transparent;

        public string PageName { get; set; }
    }
}
