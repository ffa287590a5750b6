/*
 * Wraps one text value with a validity flag and an error message; woven setters raise change
 * notices.
 */
using System.ComponentModel;
using PropertyChanged;
using JalreVo.Helpers;

namespace JalreVo.Models
{
    public class Field : INotifyPropertyChanged
    {
        public string Data { get; set; }
        public bool IsNotValid { get; set; }
        public string NotValidMessageError { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
