/*
 * Lets the user view and adjust three counters, each with minus/plus buttons and an editable box,
 * and holds start, pause and stop buttons for a timer. The counters and the window position are
 * kept in the shared App.parameter object. Each control's Tag, "0" to "2", selects counter 1 to 3.
 * Counter changes are written to App.parameter and then passed on to the owner MainWindow, which
 * must be set for the timer buttons to work.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace NotManualCounter
{
    /// <summary>
    /// CountControlWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class CountControlWindow : Window
    {
        public CountControlWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Restores the position that Window_Closing saved and shows the three stored counts.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Top = App.parameter.CounterControlPosTop;
            Left = App.parameter.CounterControlPosLeft;

            CounterValue1.Text = App.parameter.Counter1.ToString();
            CounterValue2.Text = App.parameter.Counter2.ToString();
            CounterValue3.Text = App.parameter.Counter3.ToString();
        }

        /// <summary>
        /// Saves the position so the next Window_Loaded reopens the window at the same place.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            App.parameter.CounterControlPosTop = Top;
            App.parameter.CounterControlPosLeft = Left;
        }

        /// <summary>
        /// DragMove is only valid while the left button is held, so other buttons are ignored.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// Steps the chosen counter down by one, then passes the same tag and step to the owner.
        /// That call is skipped if the owner is not a MainWindow.
        /// </summary>
        private void CaptionMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                string nameTag = button.Tag?.ToString() ?? "";

                UpdateCaptionCounterTextBox(nameTag, -1);

                (Owner as MainWindow)?.ProxyUodateCountdownTomer(nameTag, -1);
            }
        }

        /// <summary>
        /// For example, Tag "1" with the box showing 7 makes the box show 8 and sets Counter2 to 8,
        /// then the owner receives ("1", +1).
        /// </summary>
        private void CaptionPlusButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                string nameTag = button.Tag?.ToString() ?? "";

                UpdateCaptionCounterTextBox(nameTag, +1);

                (Owner as MainWindow)?.ProxyUodateCountdownTomer(nameTag, +1);
            }
        }

        /// <summary>
        /// Disables the counter's buttons while its box is being edited.
        /// </summary>
        private void CounterValue_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                string nameTag = textBox.Tag?.ToString() ?? "";

                LockAndUnlockCountButton(nameTag, false);
            }
        }

        private void CounterValue_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                string nameTag = textBox.Tag?.ToString() ?? "";

                // Leaving an empty or non-integer box keeps its buttons disabled.
                LockAndUnlockCountButton(nameTag, int.TryParse(textBox.Text, out int _));
            }
        }

        /// <summary>
        /// Empty or non-integer text turns the box orange-red and disables its buttons. Valid text
        /// re-enables them and stores the typed value through a step of 0.
        /// </summary>
        private void CounterValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                string nameTag = textBox.Tag?.ToString() ?? "";

                if (textBox.Text == "")
                {
                    textBox.Background = new SolidColorBrush(Colors.OrangeRed);
                    LockAndUnlockCountButton(nameTag, false);
                    return; //処理を抜ける
                }
                else if (int.TryParse(textBox.Text, out int _) == false)
                {
                    textBox.Background = new SolidColorBrush(Colors.OrangeRed);
                    LockAndUnlockCountButton(nameTag, false);
                    return; //処理を抜ける
                }

                LockAndUnlockCountButton(nameTag, true);
                // A brush with the default colour is fully transparent, which removes the error
                // colour.
                textBox.Background = new SolidColorBrush();
                UpdateCaptionCounterTextBox(nameTag, 0);
            }
        }

        /// <summary>
        /// Adds addnum to the number shown in the tagged box and stores the result in the matching
        /// counter. Setting Text fires TextChanged, which calls this method again with 0 and the
        /// new text. That inner call stores the same value before the outer call finishes.
        /// </summary>
        private void UpdateCaptionCounterTextBox(string tag, int addnum)
        {
            int currentValue = 0;
            TextBox? counterValue = null;

            switch (tag)
            {
                case "0": counterValue = CounterValue1; break;
                case "1": counterValue = CounterValue2; break;
                case "2": counterValue = CounterValue3; break;
                default: break;
            }

            // If the text does not parse, TryParse leaves currentValue at 0, so the stored counter
            // becomes addnum itself.
            if (counterValue is not null && int.TryParse(counterValue.Text, out currentValue))
            {
                counterValue.Text = (currentValue + addnum).ToString();
            }

            switch (tag)
            {
                case "0":

                    App.parameter.Counter1 = currentValue + addnum;
                    // Only a nonzero step from a button calls CountdownTimeSpan.Add with
                    // AddTimeSpan1 times the step. Typed edits pass 0 and skip this.
                    if (addnum != 0)
                        App.parameter.CountdownTimeSpan.Add(App.parameter.AddTimeSpan1.Multiply(addnum));
                    break;

                case "1":

                    App.parameter.Counter2 = currentValue + addnum;
                    if (addnum != 0)
                        App.parameter.CountdownTimeSpan.Add(App.parameter.AddTimeSpan2.Multiply(addnum));
                    break;

                case "2":

                    App.parameter.Counter3 = currentValue + addnum;
                    if (addnum != 0)
                        App.parameter.CountdownTimeSpan.Add(App.parameter.AddTimeSpan3.Multiply(addnum));
                    break;

                default: break;
            }

            (Owner as MainWindow)?.ProxyUpdateContentWindow();
        }

        /// <summary>
        /// Turns both buttons of the tagged counter on or off. An unknown tag changes nothing.
        /// </summary>
        private void LockAndUnlockCountButton(string tag, bool isEnabled)
        {
            switch (tag)
            {
                case "0":
                    CaptionMinusButton1.IsEnabled = isEnabled;
                    CaptionPlusButton1.IsEnabled = isEnabled;
                    break;

                case "1":
                    CaptionMinusButton2.IsEnabled = isEnabled;
                    CaptionPlusButton2.IsEnabled = isEnabled;
                    break;

                case "2":
                    CaptionMinusButton3.IsEnabled = isEnabled;
                    CaptionPlusButton3.IsEnabled = isEnabled;
                    break;

                default: break;
            }
        }

        /// <summary>
        /// The null-forgiving cast means a missing or non-MainWindow owner throws here. The same
        /// applies to the pause and stop buttons.
        /// </summary>
        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            (Owner as MainWindow)!.ProxyStartTimer();
        }

        private void PauseButton_Click(object sender, RoutedEventArgs e)
        {
            (Owner as MainWindow)!.ProxyPauseTimer();
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            (Owner as MainWindow)!.ProxyStopTimer();
        }
    }
}
