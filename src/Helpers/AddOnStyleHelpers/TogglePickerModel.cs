/*
 * Pairs an on/off flag with an amount and unit given as text; each setter stores its value and
 * raises PropertyChanged for that property, but returns early when the value is unchanged.
 */
using System;
using System.ComponentModel;

namespace JalreVo.Helpers.AddOnStyleHelpers
{
    public class TogglePickerModel : INotifyPropertyChanged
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
                // Toggling IsEnabled neither checks nor clears Amount and UnitMeasure, so they
                // keep their text while the toggle is off.
                if (_isEnabled.Equals(value))
                { return; }
                _isEnabled = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<TogglePickerModel>(e => e.IsEnabled));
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
                // Ordinal comparison: null replacing null is silent, while "" replacing null
                // raises a change because the two values differ.
                if (string.Equals(_amount, value, StringComparison.Ordinal))
                { return; }
                 _amount = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<TogglePickerModel>(e => e.Amount));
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
                _unitMeasure = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<TogglePickerModel>(e => e.UnitMeasure));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
