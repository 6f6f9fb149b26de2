/*
 * Base class that lets derived view models raise PropertyChanged for a named property.
 */
using System.ComponentModel;

namespace TradeClient.Utils
{
    public abstract class NotifyProperty : INotifyPropertyChanged
    {

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnChangedProperties(string propertyName)
        {
            // With no subscribers the event is null, so the check skips raising it.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
