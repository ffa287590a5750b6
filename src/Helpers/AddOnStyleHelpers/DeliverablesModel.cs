/*
 * Wraps a list of Input items and raises PropertyChanged only when Inputs is given a different
 * list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JalreVo.Models;

namespace JalreVo.Helpers.AddOnStyleHelpers
{
    public class DeliverablesModel : INotifyPropertyChanged
    {
        List<Input> _inputs;

        public List<Input> Inputs
        {
            get
            {
                return _inputs;
            }
            set
            {
                // List<T> does not override Equals, so this is a reference check: adding or
                // removing items in the current list raises nothing, and only assigning another
                // list instance does.
                if (Equals(Inputs, value))
                { return; }
                _inputs = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<DeliverablesModel>(e => e.Inputs));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
