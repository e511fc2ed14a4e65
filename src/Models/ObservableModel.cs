using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NodeGraph.Editor.Models
{
    /// <summary>
    /// Base of the models whose members the themes read through change notification.
    /// </summary>
    public abstract class ObservableModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
