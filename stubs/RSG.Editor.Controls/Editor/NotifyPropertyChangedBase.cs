// Stand-in for part of the outside RSG.Editor assembly: the base class of view models.
using System.Collections.Generic;
using System.ComponentModel;

namespace RSG.Editor
{
    /// <summary>
    /// Raises <see cref="PropertyChanged"/> for the properties that its setters change.
    /// </summary>
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the field and notifies the given names when the value changes.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, params string[] names)
        {
            return SetProperty(ref field, value, EqualityComparer<T>.Default, names);
        }

        /// <summary>
        /// Sets the field and notifies the given names when the comparer finds the value changed.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T field, T value, IEqualityComparer<T> comparer, IEnumerable<string> names)
        {
            if (comparer.Equals(field, value))
            {
                return false;
            }

            field = value;
            foreach (string name in names)
            {
                NotifyPropertyChanged(name);
            }

            return true;
        }

        protected void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
