/*
 * Holds a start date and an end date, both set to the local time at construction, and raises
 * PropertyChanged only when a setter gets a different DateTime.
 */
using System;
using System.ComponentModel;

namespace JalreVo.Helpers.AddOnStyleHelpers
{
    public class TimeFrameModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each field reads DateTime.Now separately, so EndDate can start a few ticks after
        /// StartDate.
        /// </summary>
        DateTime _startDate = DateTime.Now;
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a value with equal
                // ticks but a different Kind is treated as unchanged and is not stored.
                if (DateTime.Equals(_startDate, value))
                { return; }
                _startDate = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<TimeFrameModel>(e => e.StartDate));
            }
        }

        DateTime _endDate = DateTime.Now;
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                if (DateTime.Equals(_endDate, value))
                { return; }
                _endDate = value;
                PropertyChanged?.Invoke(this, CoreUtilities.PropertyChangeEventArgsFor<TimeFrameModel>(e => e.EndDate));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
