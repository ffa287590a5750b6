/*
 * Holds a frequency type, a repeat flag and a repeat amount as text, and raises PropertyChanged
 * for each property only when its value actually changes.
 */
using System;
using System.ComponentModel;

namespace JalreVo.Helpers.AddOnStyleHelpers
{
    public class FrequencyModel : INotifyPropertyChanged
    {
        string _type;

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                // Ordinal comparison is case-sensitive and null-safe: "A" replacing "a" raises a
                // change, while null replacing null does not.
                if (string.Equals(_type, value, StringComparison.Ordinal))
                { return; }
                this._type = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<FrequencyModel>(e => e.Type));
            }
        }

        bool _repeat;

        public bool Repeat
        {
            get
            {
                return _repeat;
            }
            set
            {
                // Repeat is not tied to RepeatAmount, so RepeatAmount keeps its text when Repeat
                // is set to false.
                if (_repeat.Equals(value))
                { return; }
                this._repeat = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<FrequencyModel>(e => e.Repeat));
            }
        }

        string _repeatAmount;

        public string RepeatAmount
        {
            get
            {
                return _repeatAmount;
            }
            set
            {
                // RepeatAmount is stored as the text it was given, with no parsing or range check,
                // so a non-numeric string is accepted; only an identical string is skipped.
                if (string.Equals(_repeatAmount, value, StringComparison.Ordinal))
                { return; }
                this._repeatAmount = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<FrequencyModel>(e => e.RepeatAmount));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

}
