/*
 * Holds a location's name and address as text, and raises PropertyChanged for a property only when
 * its setter receives a different value.
 */
using System;
using System.ComponentModel;

namespace JalreVo.Helpers.AddOnStyleHelpers
{
    public class LocationModel : INotifyPropertyChanged
    {
        string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set { 
                // Ordinal comparison makes this check case-sensitive, so changing only the letter
                // case of a name still raises a change, while assigning null over null does not.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                { return; }
                this._name = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<LocationModel>(e => e.Name));
            }
        }

        string _address;
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                if (string.Equals(_address, value, StringComparison.Ordinal))
                { return; }
                this._address = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<LocationModel>(e => e.Address));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
