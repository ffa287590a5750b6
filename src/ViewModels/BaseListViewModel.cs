using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using JalreVo.Services;

namespace JalreVo.ViewModels
{
    /// <summary>
    /// Base of the list pages: the shown items (Data) and a second reference for filtering
    /// (DataCopy), the empty-state flag, the server-side order and search values, and the search
    /// bar and toolbar hooks the pages override.
    /// </summary>
    public class BaseListViewModel<T> : BaseViewModel
    {
        #region Properties

        private ObservableCollection<T> _data = new ObservableCollection<T>();
        public ObservableCollection<T> Data
        {
            get => _data;
            set
            {
                _data = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<T> _dataCopy = new ObservableCollection<T>();
        public ObservableCollection<T> DataCopy
        {
            get => _dataCopy;
            set
            {
                _dataCopy = value;
                OnPropertyChanged();
            }
        }

        private bool _hasNoData;
        public bool HasNoData
        {
            get => _hasNoData;
            set => SetProperty(ref _hasNoData, value);
        }

        /// <summary>
        /// Set while a page's sort sheet is open, so a second tap does not open another.
        /// </summary>
        public bool IsAlertBusy { get; set; }

        public string OrderField { get; set; } = AppConstants.OrderFieldDefault;

        public int OrderDirection { get; set; } = AppConstants.OrderDirectionDefault;

        public string SearchText { get; set; }

        private string _filteredText;
        /// <summary>
        /// Bound by the app-wide SearchBar style; each change is handed to FilterData.
        /// </summary>
        public string FilteredText
        {
            get => _filteredText;
            set
            {
                if (SetProperty(ref _filteredText, value))
                {
                    FilterData(value);
                }
            }
        }
        #endregion

        #region Commands
        public DelegateCommand<string> ToolbarItemCommand { get; }

        #endregion

        #region Constructors
        public BaseListViewModel(INavigationService navigationService, IApiManager apiManager, IUserDialogs userDialogs, IPageDialogService pageDialogService)
            : base(navigationService, apiManager, userDialogs, pageDialogService)
        {
            ToolbarItemCommand = new DelegateCommand<string>(OnToolBarItemSelected);
        }
        #endregion

        #region Methods
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Pages with a search bar override this; the base ignores the text.
        /// </summary>
        public virtual void FilterData(string filteredText)
        {
        }

        /// <summary>
        /// Pages with toolbar items override this; the base does nothing.
        /// </summary>
        public virtual void OnToolBarItemSelected(string toolbarItem)
        {
        }
        #endregion
    }
}
