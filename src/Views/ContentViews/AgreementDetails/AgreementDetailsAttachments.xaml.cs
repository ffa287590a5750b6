using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using JalreVo.Models.Requests;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalreVo.Views.ContentViews.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailsAttachments : ContentView
    {
        private GridLayout gridLayout;

        public AgreementDetailsAttachments()
        {
            InitializeComponent();

            // Two columns per row; each cell is 150 high via ItemSize in the XAML.
            gridLayout = new GridLayout();
            {
                gridLayout.SpanCount = 2;
            };

            listView.LayoutManager = gridLayout;

            // The grouping is added after InitializeComponent, since listView and its DataSource
            // exist only from then on.
            listView.DataSource.GroupDescriptors.Add(new GroupDescriptor()
            {
                PropertyName = nameof(Attachment.Type),
                KeySelector = (object obj1) =>
                {
                    var item = (obj1 as Attachment);

                    // Group key comes from Type: 1-6 map to fixed headers, and any other value
                    // falls into "Text" alongside type 6. item is null when the source holds a
                    // non-Attachment, so the switch would throw.
                    switch (item.Type)
                    {
                        case 1:
                            return "Files";
                        case 2:
                            return "Audio";
                        case 3:
                            return "PDF's";
                        case 4:
                            return "Pictures";
                        case 5:
                            return "Place";
                        case 6:
                            return "Text";
                        default:
                            return "Text";
                    }
                }
            });
        }
    }
}
