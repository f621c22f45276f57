/*
 * Runs the stored Action after the property raises PropertyChanged with a name of exactly "Value";
 * any other name, including null or empty, is ignored.
 */
using System.ComponentModel;

namespace Property.Subscriptions
{
    public class ChangedActionSubscription<T> : ActionSubscription<T>
    {
        public ChangedActionSubscription(IProperty<T> property, System.Action action)
            : base(property, action)
        {
        }

        protected override void _Property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
                _Action();
        }
    }
}
