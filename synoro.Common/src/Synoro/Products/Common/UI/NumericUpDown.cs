/*
 * Keeps a whole number in a WPF dependency property, clamps it into 0..Maximum through coercion
 * and mirrors it in a text box beside two repeat buttons. Each change of Value, from the buttons,
 * from committed text or from a lowered Maximum, passes CoerceValue and then OnValueChanged, which
 * rewrites the text and raises the bubbling ValueChanged event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Synoro.Products.Common.UI
{
    /// <summary>
    /// A box for a whole number from 0 to <see cref="Maximum"/>, typed in or stepped with the arrow
    /// buttons.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        /// <summary>
        /// Coercion runs before the change callback, so the stored Value stays within range: with
        /// Maximum 5, setting 9 stores 5 and setting -3 stores 0.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(int),
            typeof(NumericUpDown), new FrameworkPropertyMetadata(0, OnValueChanged, CoerceValue));

        /// <summary>
        /// Changing Maximum coerces Value again: lowering it from 10 to 4 while Value is 7 turns
        /// Value into 4 and raises ValueChanged.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(int),
            typeof(NumericUpDown), new FrameworkPropertyMetadata(int.MaxValue, (d, e) => d.CoerceValue(ValueProperty)));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(nameof(ValueChanged),
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(NumericUpDown));

        /// <summary>
        /// Starts at "0" because the default Value never passes OnValueChanged, which is what fills
        /// the text otherwise.
        /// </summary>
        private readonly TextBox mText = new TextBox { Text = "0", VerticalContentAlignment = VerticalAlignment.Center };
        private bool mValueSet;

        public NumericUpDown()
        {
            var up = new RepeatButton { Content = "\u25B2", FontSize = 7, Padding = new Thickness(2, 0, 2, 0) };
            var down = new RepeatButton { Content = "\u25BC", FontSize = 7, Padding = new Thickness(2, 0, 2, 0) };
            up.Click += (s, e) => Value = Math.Min(Maximum, Value + 1);
            down.Click += (s, e) => Value = Math.Max(0, Value - 1);
            // Typed text reaches Value only on leaving the box or pressing Enter; keystrokes alone
            // change nothing.
            mText.LostFocus += (s, e) => CommitText();
            mText.KeyDown += (s, e) => { if (e.Key == Key.Enter) CommitText(); };

            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(buttons, 1);
            grid.Children.Add(mText);
            grid.Children.Add(buttons);
            Content = grid;
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Raised when Value changes; the first change reports no old value (null).
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            return Math.Max(0, Math.Min((int)value, ((NumericUpDown)d).Maximum));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (NumericUpDown)d;
            box.mText.Text = e.NewValue.ToString();
            // Until the first change mValueSet is false, so going from 0 to 3 reports (null, 3)
            // and a later change from 3 to 4 reports (3, 4).
            object oldValue = box.mValueSet ? e.OldValue : null;
            box.mValueSet = true;
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(oldValue, e.NewValue, ValueChangedEvent));
        }

        private void CommitText()
        {
            // TryParse accepts a sign and surrounding spaces, so " -3" parses and is coerced to 0,
            // while text beyond the int range fails and leaves Value as it was.
            if (int.TryParse(mText.Text, out var typed))
                Value = typed;
            // Shows the kept value when the text was no number or lay outside the range.
            mText.Text = Value.ToString();
        }
    }
}
