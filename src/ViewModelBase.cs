/*
 * Base for view models that raise PropertyChanged only when a stored value really changes. Derived
 * setters route through SetProperty, which takes the calling property's name automatically and
 * returns whether it assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;

public abstract class ViewModelBase : INotifyPropertyChanged
{
    #region Implementation of INotifyPropertyChanged

    /// <summary>
    /// Событие указывет на то, что значение одного из свойств элемента изменилось
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// метод учитывает возможность того, что новое значение может быть равно старому
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="field"></param>
    /// <param name="newValue"></param>
    /// <param name="propertyName"></param>
    /// <returns></returns>
    protected bool SetProperty<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
    {
        // The default comparer is used, so for reference types such as collections only a
        // different instance counts as a change.
        if (!EqualityComparer<T>.Default.Equals(field, newValue))
        {
            field = newValue;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
        return false;
    }
    #endregion
}
