/*
 * Runs the stored Action when the property raises PropertyChanging with a name of exactly "Value";
 * any other name, including null or empty, is ignored.
 */
using System.ComponentModel;

namespace Property.Subscriptions
{
    public class ChangingActionSubscription<T> : ActionSubscription<T>
    {
        public ChangingActionSubscription(IProperty<T> property, System.Action action)
            : base(property, action)
        {
        }

        protected override void _Property_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == "Value")
                _Action();
        }
    }
}
