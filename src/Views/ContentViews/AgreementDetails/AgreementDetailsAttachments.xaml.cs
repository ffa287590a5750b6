/*
 * Sets up the attachments list view declared in XAML so that it shows items two per row, grouped
 * under a header chosen from each attachment's Type. The constructor must call InitializeComponent
 * first, because that is where listView is created, and both the grid layout and the group
 * descriptor are attached to it.
 */
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using JalreVo.Models.Requests;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreVo.Helpers;

namespace JalreVo.Views.ContentViews.AgreementDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementDetailsAttachments : ContentView
    {
        private GridLayout gridLayout;

        public AgreementDetailsAttachments()
        {
            InitializeComponent();

            gridLayout = new GridLayout();
            {
                gridLayout.SpanCount = 2;
            };

            // Replacing the layout manager turns the list from one column into a grid with
            // SpanCount columns.
            listView.LayoutManager = gridLayout;

            // Grouping is set on the data source, so later items are grouped the same way;
            // KeySelector supplies the header text for the Type property.
            listView.DataSource.GroupDescriptors.Add(new GroupDescriptor()
            {
                PropertyName = nameof(Attachment.Type),
                KeySelector = (object obj1) =>
                {
                    var item = (obj1 as Attachment);

                    // Group key comes from Type: each attachment type maps to a fixed header, and any other
                    // value falls into "Text" alongside Text. item is null when the source holds a
                    // non-Attachment, so the switch would throw.
                    switch (item.Type)
                    {
                        case (int)AgreementAttachmentType.File:
                            return "Files";
                        case (int)AgreementAttachmentType.Audio:
                            return "Audio";
                        case (int)AgreementAttachmentType.PDF:
                            return "PDF's";
                        case (int)AgreementAttachmentType.Picture:
                            return "Pictures";
                        case (int)AgreementAttachmentType.Place:
                            return "Place";
                        case (int)AgreementAttachmentType.Text:
                            return "Text";
                        default:
                            return "Text";
                    }
                }
            });
        }
    }
}
