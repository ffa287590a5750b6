/*
 * Chooses the template for each list item; every item gets the same ResponsibilityViewCell
 * template, built once.
 */
using Xamarin.Forms;

namespace JalreVo.Views.ContentViews.ResponsabilitiesPage
{
    public class ResponsibilityTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate responsibilityViewCell;

        public ResponsibilityTemplateSelector()
        {
            // Retain instances!
            responsibilityViewCell = new DataTemplate(typeof(ResponsibilityViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Returns the cached instance whatever the item or container, so no template is
            // created per call.
            return responsibilityViewCell;
        }
    }
}
