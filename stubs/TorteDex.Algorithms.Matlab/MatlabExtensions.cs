// Stand-in for the helper extensions shipped with the maker's generated estimators
// (TorteDex.Algorithms.Matlab.MatlabExtensions): setting a label's property from the thread that
// runs an estimator.
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;

namespace TorteDex.Algorithms.Matlab
{
    public static class MatlabExtensions
    {
        /// <summary>
        /// Sets the property that property names (e.g. () => label.Text) to value on the label's
        /// own thread, without waiting for it.
        /// </summary>
        public static void SetPropertyThreadSafeAsync<T>(this Label self, Expression<Func<T>> property, T value)
        {
            var info = (PropertyInfo)((MemberExpression)property.Body).Member;
            Action set = () => info.SetValue(self, value, null);
            if (self.InvokeRequired)
                self.BeginInvoke(set);
            else
                set();
        }
    }
}
