/*
 * Holds an agreement attachment whose integer Type, matched against AgreementAttachmentType
 * values, selects both a list icon and a preview page name. Both selectors are read-only, computed
 * on each read and marked JsonIgnore, so Newtonsoft.Json leaves them out of serialized output. The
 * interface's Icon is kept as a separate stored value that does not follow Type.
 */
using System;
using Newtonsoft.Json;
using JalreVo.Helpers;

namespace JalreVo.Models.Requests
{
    public class Attachment : IAgreementItem
    {
        public string Id { get; set; }
        /// <summary>
        /// Stored as a plain int rather than the enum, so any value with no matching case falls to
        /// the text defaults in both selectors below.
        /// </summary>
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
                // Files and PDFs share the pdf icon. A picture uses its own Path as the icon, so the
                // image itself is shown. Unknown types get the text icon.
                switch (this.Type)
                {
                    case (int)AgreementAttachmentType.File:
                        return "ic_agreement_details_pdf";
                    case (int)AgreementAttachmentType.Audio:
                        return "ic_agreement_details_audio";
                    case (int)AgreementAttachmentType.PDF:
                        return "ic_agreement_details_pdf";
                    case (int)AgreementAttachmentType.Picture:
                        return this.Path;
                    case (int)AgreementAttachmentType.Place:
                        return "ic_agreement_details_location";
                    case (int)AgreementAttachmentType.Text:
                        return "ic_agreement_details_text";
                    default:
                        return "ic_agreement_details_text";
                }
            }
        }
        /// <summary>
        /// Follows the same mapping shape as IconForList: File and PDF both open PdfPreviewPage,
        /// and unknown types fall back to TextPreviewPage. For example, a Picture attachment opens
        /// ImagePreviewPage while its icon is its own Path, so a null Path gives a null icon.
        /// </summary>
        [JsonIgnore]
        public string NavPage
        {
            get
            {
                switch (this.Type)
                {
                    case (int)AgreementAttachmentType.File:
                        return "PdfPreviewPage";
                    case (int)AgreementAttachmentType.Audio:
                        return "AudioPreviewPage";
                    case (int)AgreementAttachmentType.PDF:
                        return "PdfPreviewPage";
                    case (int)AgreementAttachmentType.Picture:
                        return "ImagePreviewPage";
                    case (int)AgreementAttachmentType.Place:
                        return "PlacePreviewPage";
                    case (int)AgreementAttachmentType.Text:
                        return "TextPreviewPage";
                    default:
                        return "TextPreviewPage";
                }
            }
        }
        /// <summary>
        /// Explicit interface implementation: this Icon is reachable only through an IAgreementItem
        /// reference, and it is a plain auto-property that Type does not change.
        /// </summary>
        string IAgreementItem.Icon { get; set; }
    }
}
