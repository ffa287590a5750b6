using Newtonsoft.Json;

namespace JalreVo.Models.Requests
{
    /// <summary>
    /// Summary description for AttachmentGetResponse.
    /// </summary>
    public class AttachmentGetResponse : BaseModel
    {
        /// <summary>
        /// Computed from Type, so it is left out of JSON in both directions.
        /// </summary>
        [JsonIgnore]
        public string Icon
        {
            get
            {
                // Types 1 and 3 both show the PDF icon; any type outside 1 to 6 falls back to the
                // text icon.
                switch (Type)
                {
                    case 1: return "ic_attachment_pdf";
                    case 2: return "ic_attachment_audio";
                    case 3: return "ic_attachment_pdf";
                    case 4: return "ic_attachment_image";
                    case 5: return "ic_attachment_location";
                    case 6: return "ic_attachment_text";
                    default: return "ic_attachment_text";
                }
            }
        }

        [JsonIgnore]
        public string NavPage
        {
            get
            {
                // Keep these cases in step with Icon. Any type outside 1 to 6 opens the text
                // preview.
                switch (Type)
                {
                    case 1: return "PdfPreviewPage";
                    case 2: return "AudioPreviewPage";
                    case 3: return "PdfPreviewPage";
                    case 4: return "ImagePreviewPage";
                    case 5: return "PlacePreviewPage";
                    case 6: return "TextPreviewPage";
                    default: return "TextPreviewPage";
                }
            }
        }

        string mId;
        public string Id
        {
            get { return mId; }
            set { if (mId == value) return; mId = value; RaisePropertyChanged(); }
        }

        int mType;
        public int Type
        {
            get { return mType; }
            set
            {
                // Returning early on an equal value avoids raising three notifications for no
                // change.
                if (mType == value) return;
                mType = value;
                // Icon and NavPage are derived from Type and have no setters, so their change
                // notices must be raised here or bound views keep the old icon and page.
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
