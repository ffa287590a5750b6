/*
 * Holds an idea's description and type as text, and raises PropertyChanged only when a setter gets
 * a value that differs ordinally from the stored one.
 */
using System;
using System.ComponentModel;

namespace JalreVo.Helpers.AddOnStyleHelpers
{
    public class IdeaModel : INotifyPropertyChanged
    {
        string _description;

        public string IdeaDescription
        {
            get
            {
                return _description;
            }
            set
            {
                // IdeaMemberModel joins IdeaDescription into its IdeasTextShow, but a change made
                // here reaches that text only when the owner's Ideas list is reassigned.
                if (string.Equals(_description, value, StringComparison.Ordinal))
                { return; }
                this._description = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<IdeaModel>(e => e.IdeaDescription));
            }
        }

        string _type;

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (string.Equals(_type, value, StringComparison.Ordinal))
                { return; }
                this._type = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<IdeaModel>(e => e.Type));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
