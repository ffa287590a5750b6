// Stand-in for FFImageLoading.Transformations (RoundedTransformation): written from the app's calls;
// not the real package. It only holds the settings the XAML gives; nothing is drawn.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; } = 30d;

        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }
    }
}
