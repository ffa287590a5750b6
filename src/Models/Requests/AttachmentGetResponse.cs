/*
 * A bindable attachment record whose setters store each value and raise change notifications
 * through RaisePropertyChanged. Icon and NavPage have no backing fields: they are worked out from
 * Type on every read and kept out of JSON. The Type setter therefore also raises notifications for
 * both, so bound views refresh the icon and target page whenever the type changes.
 */
using Newtonsoft.Json;
using JalreVo.Helpers;

namespace JalreVo.Models.Requests
{
    /// <summary>
    /// Summary description for AttachmentGetResponse.
    /// </summary>
    public class AttachmentGetResponse : BaseModel
    {
        /// <summary>
        /// Derived from Type on every read and skipped by the JSON serializer, so it is neither
        /// sent nor read back.
        /// </summary>
        [JsonIgnore]
        public string Icon
        {
            get
            {
                // Files and PDFs both show the PDF icon; any other type falls back to the text
                // icon.
                switch (Type)
                {
                    // Type is a plain int compared against cast enum values, so any number that
                    // matches no listed member goes to the default case.
                    case (int)AgreementAttachmentType.File: return "ic_attachment_pdf";
                    case (int)AgreementAttachmentType.Audio: return "ic_attachment_audio";
                    case (int)AgreementAttachmentType.PDF: return "ic_attachment_pdf";
                    case (int)AgreementAttachmentType.Picture: return "ic_attachment_image";
                    case (int)AgreementAttachmentType.Place: return "ic_attachment_location";
                    case (int)AgreementAttachmentType.Text: return "ic_attachment_text";
                    default: return "ic_attachment_text";
                }
            }
        }

        /// <summary>
        /// Holds a page name as a string, derived from Type and also left out of JSON.
        /// </summary>
        [JsonIgnore]
        public string NavPage
        {
            get
            {
                // Keep these cases in step with Icon. Any other type opens the text preview.
                switch (Type)
                {
                    case (int)AgreementAttachmentType.File: return "PdfPreviewPage";
                    case (int)AgreementAttachmentType.Audio: return "AudioPreviewPage";
                    case (int)AgreementAttachmentType.PDF: return "PdfPreviewPage";
                    case (int)AgreementAttachmentType.Picture: return "ImagePreviewPage";
                    case (int)AgreementAttachmentType.Place: return "PlacePreviewPage";
                    case (int)AgreementAttachmentType.Text: return "TextPreviewPage";
                    default: return "TextPreviewPage";
                }
            }
        }

        string mId;
        public string Id
        {
            get { return mId; }
            // The equality check stops repeat notifications: assigning an equal value, including
            // null over null, raises nothing.
            set { if (mId == value) return; mId = value; RaisePropertyChanged(); }
        }

        int mType;
        public int Type
        {
            get { return mType; }
            set
            {
                // For example, changing Type from Text to Picture makes Icon go from
                // ic_attachment_text to ic_attachment_image and NavPage from TextPreviewPage to
                // ImagePreviewPage.
                if (mType == value) return;
                mType = value;
                // Icon and NavPage have no setters of their own, so these calls are the only
                // change notifications they get.
                RaisePropertyChanged(nameof(Icon));
                RaisePropertyChanged(nameof(NavPage));
                RaisePropertyChanged();
            }
        }

        string mText;
        public string Text
        {
            get { return mText; }
            set { if (mText == value) return; mText = value; RaisePropertyChanged(); }
        }

        string mPath;
        public string Path
        {
            get { return mPath; }
            set { if (mPath == value) return; mPath = value; RaisePropertyChanged(); }
        }

        string mAgreementId;
        public string AgreementId
        {
            get { return mAgreementId; }
            set { if (mAgreementId == value) return; mAgreementId = value; RaisePropertyChanged(); }
        }

        string mAgreementName;
        public string AgreementName
        {
            get { return mAgreementName; }
            set { if (mAgreementName == value) return; mAgreementName = value; RaisePropertyChanged(); }
        }
    }
}
