/*
 * Base for bindable models: RaisePropertyChanged tells any PropertyChanged subscribers that the
 * named property changed.
 */
using System.ComponentModel;

namespace GalmeLio.Core.Models
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
