/*
 * Base for view models that raises PropertyChanged with a name given as a string or taken from a
 * lambda such as () => Name.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace DCS_100.BasicClass
{
    /// <summary>
    /// 视图模型的基类: 属性改变时通知界面
    /// </summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            // The lambda body must be a member access; any other expression shape fails this cast.
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
