/*
 * Code-behind for a page that exposes a command and an agreement response as properties which
 * raise change notifications only when the value actually changes, and that builds its XAML layout
 * in the constructor.
 */
using System.Windows.Input;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms.Xaml;
using JalreVo.Controls;
using JalreVo.Helpers;
using JalreVo.Models.Requests;
using JalreVo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JalreVo.Resx;
using Prism.Mvvm;

namespace JalreVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPage
    {
        ICommand _openMenuCommand;
        public ICommand OpenMenuCommand
        {
            get { return _openMenuCommand; }
            set
            {
                // Equals also covers null on either side, so assigning the same or an equal value,
                // including null over null, returns before raising a notification.
                if (Equals(this._openMenuCommand, value)) return;
                _openMenuCommand = value;
                OnPropertyChanged();
            }
        }
        
        AgreementGetResponse _agreement;
        public AgreementGetResponse Agreement
        {
            get { return _agreement; }
            set
            {
                if (Equals(this._agreement, value)) return;
                _agreement = value;
                this.OnPropertyChanged();
            }
        }

        public HistoryPage()
        {
            // This builds the elements declared in XAML, so it must run before any code touches
            // them.
            InitializeComponent();

        }
    }
}
