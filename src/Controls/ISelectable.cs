/*
 * Contract for a selectable item: a selection flag plus a command that selects it.
 */
using System.Windows.Input;

namespace JalreVo.Controls
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
        ICommand SelectCommand { get; set; }
    }
}
