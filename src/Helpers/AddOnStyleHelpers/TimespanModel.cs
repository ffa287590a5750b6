/*
 * Holds a duration as an amount and a unit, both plain strings, and raises PropertyChanged for a
 * property only when the new value differs ordinally from the old one.
 */
using System;
using System.ComponentModel;

namespace JalreVo.Helpers.AddOnStyleHelpers
{
    public class TimespanModel : INotifyPropertyChanged
    {
        string _amount;

        public string Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                // Amount is kept as text with no parsing or range check, so a null, empty or
                // non-numeric string is stored as given; only an identical string is skipped.
                if (string.Equals(_amount, value, StringComparison.Ordinal))
                { return; }
                this._amount = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<TimespanModel>(e => e.Amount));
            }
        }

        string _unitMeasure;

        public string UnitMeasure
        {
            get
            {
                return _unitMeasure;
            }
            set
            {
                if (string.Equals(_unitMeasure, value, StringComparison.Ordinal))
                { return; }
                this._unitMeasure = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<TimespanModel>(e => e.UnitMeasure));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
