/*
 * Holds an enabled flag plus an amount and unit as text, and raises PropertyChanged for a property
 * only when its setter receives a value different from the stored one, so bound views refresh only
 * on real changes.
 */
using System;
using System.ComponentModel;

namespace JalreVo.Helpers.AddOnStyleHelpers
{
    public class CycleModel : INotifyPropertyChanged
    {
        bool _isEnabled;

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // Assigning the same flag again returns here without raising PropertyChanged.
                if (_isEnabled.Equals(value))
                { return; }
                this._isEnabled = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<CycleModel>(e => e.IsEnabled));
            }
        }

        string _amount;

        public string Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                // Ordinal comparison is case-sensitive and treats two nulls as equal, so "5"
                // replacing "5" is silent, while "5" replacing null, or "kg" replacing "KG",
                // raises a change.
                if (string.Equals(_amount, value, StringComparison.Ordinal))
                { return; }
                this._amount = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<CycleModel>(e => e.Amount));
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
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<CycleModel>(e => e.UnitMeasure));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
