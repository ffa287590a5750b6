using System;
using Newtonsoft.Json;

namespace JalreVo.Models.Requests
{
    /// <summary>
    /// Attachment row whose list icon and preview page both come from the numeric Type.
    /// </summary>
    public class Attachment : IAgreementItem
    {
        public string Id { get; set; }
        public int Type { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string Path { get; set; }
        public object AgreementId { get; set; }
        public object AgreementName { get; set; }
        [JsonIgnore]
        public string IconForList
        {
            get
            {
                // Types 1 and 3 share the pdf icon. Type 4 uses its own Path as the icon, so the
                // image itself is shown. Unknown types get the text icon.
                switch (this.Type)
                {
                    case 1:
                        return "ic_agreement_details_pdf";
                    case 2:
                        return "ic_agreement_details_audio";
                    case 3:
                        return "ic_agreement_details_pdf";
                    case 4:
                        return this.Path;
                    case 5:
                        return "ic_agreement_details_location";
                    case 6:
                        return "ic_agreement_details_text";
                    default:
                        return "ic_agreement_details_text";
                }
            }
        }
        /// <summary>
        /// JsonIgnore keeps this computed value out of serialized data.
        /// </summary>
        [JsonIgnore]
        public string NavPage
        {
            get
            {
                // Keep in step with IconForList: the same Type picks both the icon and the page,
                // and unknown types open the text preview.
                switch (this.Type)
                {
                    case 1:
                        return "PdfPreviewPage";
                    case 2:
                        return "AudioPreviewPage";
                    case 3:
                        return "PdfPreviewPage";
                    case 4:
                        return "ImagePreviewPage";
                    case 5:
                        return "PlacePreviewPage";
                    case 6:
                        return "TextPreviewPage";
                    default:
                        return "TextPreviewPage";
                }
            }
        }
        /// <summary>
        /// Explicit implementation, so Icon is reachable only through IAgreementItem and is
        /// separate from IconForList.
        /// </summary>
        string IAgreementItem.Icon { get; set; }
    }
}
