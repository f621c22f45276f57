/*
 * Base for subscriptions that store a non-null Action and leave it to subclasses to decide which
 * notification runs it.
 */
using System;

namespace Property.Subscriptions
{
    public abstract class ActionSubscription<T> : Subscription<T>
    {
        protected readonly Action _Action;

        public ActionSubscription(IProperty<T> property, Action action)
            : base(property)
        {
            if (action == null) throw new ArgumentNullException("action");

            _Action = action;
        }
    }
}
