/*
 * Provides a base class that raises PropertyChanged, either for a property picked out by a lambda
 * expression or for a name given as text. Both overloads raise nothing when no handler is
 * attached, and they log any exception a handler throws instead of passing it to the caller.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Utils.MVVM
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event if needed.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="changedProperty">The expression identifying the property.</param>
        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> changedProperty)
        {
            // The event field is read here and read again on the invoke line inside the try.
            if (PropertyChanged != null)
            {
                // The body must be a member access: () => Title gives "Title". A body of any other
                // kind makes this cast throw InvalidCastException before the try, so that
                // exception reaches the caller.
                string propertyName = ((MemberExpression)changedProperty.Body).Member.Name;
                try
                {
                    // Handlers run in subscription order, and one that throws stops the ones after
                    // it from running.
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
                catch (Exception ex)
                {
                    LogUtil.Log(ex);
                }
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event if needed.
        /// </summary>		
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                try
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
                catch (Exception ex)
                {
                    LogUtil.Log(ex);
                }
            }
        }
    }
}
