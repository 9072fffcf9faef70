/*
 * Base class for view models: it raises PropertyChanged by name for subclass setters and holds the
 * navigation, current user, push registration record and page references that derived classes
 * share.
 */
using PrivaDor.Models;
using System.ComponentModel;
using Xamarin.Forms;

namespace PrivaDor.ViewModels
{
    public class ViewModelBase: INotifyPropertyChanged
    {
        #region fields
        bool isLoading;
        #endregion

        #region constructors
        public ViewModelBase()
        {
        }
        #endregion

        #region properties
        public INavigation Navigation { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public UserData User { get; set; }
        public AuthTokenPostRequest FireBaseData { get; set; }

        /// <summary>
        /// Does nothing when no handler is subscribed; virtual so subclasses can change how
        /// notifications are raised.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;

                OnPropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// Plain public fields rather than properties, so setting them raises no change
        /// notification.
        /// </summary>
        public Page LastPage;
        public Page CurrentPage;

        #endregion

    }
}
