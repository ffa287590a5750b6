namespace JalreVo.Models
{
    /// <summary>
    /// Per-input display options from an add-on's component JSON. All values stay text as sent;
    /// the add-on cells turn them into keyboards, alignments and heights with converters.
    /// </summary>
    public class InputConfig
    {
        public string Aligment { get; set; }

        public string Height { get; set; }

        public string Keyboard { get; set; }

        public string PickerLabel { get; set; }

        public string PickerTitle { get; set; }

        public string RepeatOptions { get; set; }

        public string RepeatPickerTitle { get; set; }

        public string SubTitle { get; set; }

        public string DetailsLabel { get; set; }
    }
}
