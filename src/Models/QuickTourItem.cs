/*
 * Pairs a QuickTourStep value with the image URI string that goes with it.
 */
using System.ComponentModel;
using PropertyChanged;
using JalreVo.Helpers;

namespace JalreVo.Models
{
    public class QuickTourItem : INotifyPropertyChanged
    {
        public QuickTourStep Step { get; set; }

        public string ImageUri { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
