/*
 * Base class for MAUI behaviors. It keeps the element it is attached to in AssociatedObject and
 * mirrors that element's BindingContext onto the behavior, first on attach and again on every
 * context change, so bindings on the behavior resolve against the element's data.
 */
using System;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile.Helpers;

public class BehaviorBase<T> : Behavior<T>
    where T : BindableObject
{
    public T AssociatedObject
    {
        get { return _associatedObject; }
        private set
        {
            if (Equals(_associatedObject, value))
            {
                return;
            }

            _associatedObject = value;
            OnPropertyChanged(nameof(AssociatedObject));
        }
    }

    T _associatedObject;

    protected override void OnAttachedTo(T bindable)
    {
        base.OnAttachedTo(bindable);
        AssociatedObject = bindable;

        if (bindable.BindingContext != null)
        {
            BindingContext = bindable.BindingContext;
        }

        bindable.BindingContextChanged += OnBindingContextChanged;
    }

    protected override void OnDetachingFrom(T bindable)
    {
        base.OnDetachingFrom(bindable);
        // Unsubscribed before AssociatedObject is cleared; otherwise a later context change would
        // reach OnBindingContextChanged, which reads AssociatedObject.BindingContext and would
        // throw on null.
        bindable.BindingContextChanged -= OnBindingContextChanged;
        AssociatedObject = null;
    }

    void OnBindingContextChanged(object sender, EventArgs e)
    {
        OnBindingContextChanged();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        BindingContext = AssociatedObject.BindingContext;
    }
}
