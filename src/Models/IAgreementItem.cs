/*
 * Contract for an agreement display item with an icon, a name and text.
 */
namespace JalreVo.Models
{
    public interface IAgreementItem
    {
        string Icon { get; set; }
        string Name { get; set; }
        string Text { get; set; }

    }
}
