/*
 * Turns a rounded icon into a tappable button: the constructor attaches a tap gesture recognizer
 * that runs a bindable command and also raises a plain Clicked event. The recognizer's command and
 * parameter are bound to this control's own properties, so later changes from code or XAML reach
 * the gesture without rewiring it.
 */
using System;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using UXDivers.Mirimex;

namespace MellaLio.Mobile
{
    public class RoundedIconButton : RoundedIcon
    {
        /// <summary>
        /// Defaults to null, in which case a tap still raises Clicked but runs no command.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(RoundedIconButton),
                                                                                          default(ICommand));

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(RoundedIconButton),
                                                                                                   default(object));

        public RoundedIconButton()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            // Binding with this control as source keeps the recognizer in step with Command
            // whenever it is reassigned.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(CommandParameter), source: this));
            tapGestureRecognizer.Tapped += OnGestureRecognizerTapped;
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        public event EventHandler Clicked;

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set
            {
                // Assigning the same command again returns early, so no value is set and no change
                // notification is raised.
                if (Equals(Command, value))
                {
                    return;
                }

                SetValue(CommandProperty, value);
                OnPropertyChanged();
            }
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set
            {
                if (Equals(CommandParameter, value))
                {
                    return;
                }

                SetValue(CommandParameterProperty, value);
                OnPropertyChanged();
            }
        }

        private void OnGestureRecognizerTapped(object sender, EventArgs e)
        {
            // Passes the button, not the recognizer, as sender, with empty event arguments.
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
