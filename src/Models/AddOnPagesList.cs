/*
 * Groups two observable collections, plain inputs and add-on inputs, with an integer step in a
 * model declaring a property-change event.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace JalreVo.Models
{
    public class AddOnPagesList : INotifyPropertyChanged
    {
        /// <summary>
        /// Both collections start empty, not null, so items can be added directly.
        /// </summary>
        public ObservableCollection<Input> Inputs { get; set; } = new ObservableCollection<Input>();
        public ObservableCollection<AddOnInput> AddOnList { get; set; } = new ObservableCollection<AddOnInput>();
        public int Step { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
