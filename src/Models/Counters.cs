/*
 * Groups four integer counts in one model; the PropertyChanged weaver makes its setters raise
 * change notices.
 */
using System.ComponentModel;
using PropertyChanged;

namespace JalreVo.Models
{
    public class Counters : INotifyPropertyChanged
    {
        public int AgreementsCounter { get; set; }
        public int AverageResponseTime { get; set; }
        public int MessagesCounter { get; set; }
        public int Counter { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
