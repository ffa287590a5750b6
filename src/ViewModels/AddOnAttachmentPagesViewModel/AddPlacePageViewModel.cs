using JalreVo.Models;

namespace JalreVo.ViewModels.AddOnAttachmentPagesViewModel
{
    /// <summary>
    /// Has no state or behaviour.
    /// </summary>
    public class AddPlacePageViewModel
    {
        public AddPlacePageViewModel()
        {
        }
    }
}
