/*
 * Shows a draggable countdown window whose background, texts, fonts and positions come from the
 * shared App.parameter settings. The public start, pause, resume and stop methods drive a
 * one-second DispatcherTimer. Each tick lowers _countTime, redraws the time, plays sounds in the
 * last seconds and, at zero, swaps the captions for the time-up text. UpdateCountdownWindow
 * reapplies every setting to the controls, and the running state set by StartCountdown or
 * StopCountdown decides the transparent background. Dragging a text's thumb, turning the wheel
 * over it, resizing or closing the window writes the new values back into App.parameter, so they
 * reach the saved configuration.
 */
using NotManualCounter.gui;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace NotManualCounter;

/// <summary>
/// CountentWindow.xaml の相互作用ロジック
/// </summary>
public partial class CountentWindow : Window
{
    /// <summary>
    /// Remaining time. It is loaded from CountdownTimeSpan on load and on each start, lowered by
    /// Timer_Tick and shifted by UpdateCountdownTimer.
    /// </summary>
    private TimeSpan _countTime;
    /// <summary>
    /// One timer is reused across start, pause and resume, and its Tick handler is attached in
    /// Window_Loaded.
    /// </summary>
    private DispatcherTimer _timer = new DispatcherTimer();
    private TimeSpan _oneSec = new TimeSpan(0, 0, 1);

    /// <summary>
    /// A single player is shared by all countdown sounds, so opening a new sound replaces the one
    /// currently loaded.
    /// </summary>
    private MediaPlayer player = new MediaPlayer();

    public CountentWindow()
    {
        InitializeComponent();
    }

    #region "Window操作"
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // The configured duration is copied, so ticking down never alters the stored setting.
        _countTime = App.parameter.CountdownTimeSpan;
        _timer.Interval = _oneSec;
        _timer.Tick += Timer_Tick;

        BackGroundImage.Width = this.Width;
        BackGroundImage.Height = this.Height;

        // The formatted start time is stored in the shared CountdownText setting before it is
        // shown; for example, a 5 minute duration becomes "00 : 05 : 00".
        App.parameter.CountdownText.CaptionText = this.FormattedString(_countTime);
        TimeStringView.Text = App.parameter.CountdownText.CaptionText ?? "";
        CaptionText1.Text = App.parameter.CaptionText1.CaptionText ?? "";
        CaptionText2.Text = App.parameter.CaptionText1.CaptionText ?? "";
        CaptionText3.Text = App.parameter.CaptionText1.CaptionText ?? "";
        CaptionTimeupText.Text = App.parameter.CaptionTimeupText.CaptionText ?? "";

        // This sets the texts again from the settings, together with their brushes, fonts,
        // positions and the background.
        this.UpdateCountdownWindow();
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // The timer is stopped before closing so no further Tick updates texts or plays sounds
        // after the window is gone.
        _timer.Stop();
        player.Close();

        // Position and size go into App.parameter, which App writes out in its exit handler.
        App.parameter.ContentPosLeft = this.Left;
        App.parameter.ContentPosTop = this.Top;

        App.parameter.ContentSizeWidth = this.Width;
        App.parameter.ContentSizeHeight = this.Height;
    }
    #endregion

    #region "Window操作に関わるイベントハンドル"
    private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (sender is FrameworkElement)
        {
            // The background image follows the new window size so it keeps covering the whole
            // window.
            BackGroundImage.Height = e.NewSize.Height;
            BackGroundImage.Width = e.NewSize.Width;

            // サイズ変更されたウィンドウのサイズを保管する
            App.parameter.ContentSizeWidth = e.NewSize.Width;
            App.parameter.ContentSizeHeight = e.NewSize.Height;
        }
    }

    private void Window_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove is only valid while the left button is down, and WPF throws
        // InvalidOperationException otherwise.
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            this.DragMove();
        }
    }
    #endregion


    #region "文字列イベント関数"

    /// <summary>
    /// A string has counter placeholders filled in, and a TimeSpan is rendered as hours, minutes
    /// and seconds. Callers turn the null result into "".
    /// </summary>
    private string? FormattedString(object text)
    {
        if (text is string t)
        {
            try
            {
                // Placeholders {0}, {1} and {2} receive Counter1, Counter2 and Counter3; for
                // example, "Round {0}" with Counter1 equal to 2 gives "Round 2".
                t = string.Format(t, App.parameter.Counter1, App.parameter.Counter2, App.parameter.Counter3);
            }
            catch
            {

            }
            // For an invalid format such as a stray "{", the exception is swallowed and t still
            // holds the unformatted text, which is returned.
            return t;
        }
        else if (text is TimeSpan tTime)
        {
            // Each part is padded to two digits, so 1 h 5 min 9 s gives "01 : 05 : 09". Whole days
            // are dropped because Hours excludes them.
            return string.Format("{0,2:00} : {1,2:00} : {2,2:00}", tTime.Hours, tTime.Minutes, tTime.Seconds);

        }

        // Any other type, including null, yields null.
        return null;
    }

    #endregion



    #region "パブリックなメソッド"
    /// <summary>
    /// Reapplies every display setting from App.parameter: background mode, image size, then text,
    /// outline, fill, font and canvas position for the countdown and each caption.
    /// </summary>
    public void UpdateCountdownWindow()
    {
        // In transparent mode, IsRunning picks between a fully transparent canvas while counting
        // and a visible half-transparent one otherwise.
        if (App.parameter.ContentsWindowTransparent == true)
        {
            this.BackGroundImage.Source = null;
            this.BackGroundImage.Visibility = Visibility.Hidden;

            if (IsRunning == true)
            {
                this.CanvasContents.Background = new SolidColorBrush(Colors.Transparent);
            }
            else
            {
                // The canvas is white at alpha 128 of 255, about half opacity.
                this.CanvasContents.Background = new SolidColorBrush(Color.FromArgb(128, 255, 255, 255));
            }
        }
        else if (App.parameter.BackGroundBitmapPath != null)
        {
            // new Uri throws for a relative path, so BackGroundBitmapPath must hold an absolute
            // path or URI.
            var img = new BitmapImage(new Uri(App.parameter.BackGroundBitmapPath));
            this.BackGroundImage.Source = null;
            this.BackGroundImage.Source = img;
            this.BackGroundImage.Visibility = Visibility.Visible;
        }
        else
        {
            // With no transparency and no image, a plain white canvas is shown.
            this.BackGroundImage.Source = null;
            this.BackGroundImage.Visibility = Visibility.Hidden;
            this.CanvasContents.Background = Brushes.White;

        }

        BackGroundImage.Width = this.Width;
        BackGroundImage.Height = this.Height;

        // This shows the configured full duration, not the remaining _countTime, until the next
        // Tick redraws it.
        TimeStringView.Text = this.FormattedString(App.parameter.CountdownTimeSpan) ?? "";
        TimeStringView.StrokeThickness = 2;
        TimeStringView.Stroke = App.parameter.CountdownText.OutlineBrush;
        TimeStringView.Fill = App.parameter.CountdownText.TextBrush;
        TimeStringView.FontSize = App.parameter.CountdownText.FontSize;
        TimeStringView.FontFamily = new FontFamily(App.parameter.CountdownText.FontFamilyName);

        // The position is applied to the Border around the text, which is the element the thumbs
        // move.
        Canvas.SetLeft(BorderTimeStringView, App.parameter.CountdownText.TextPosLeft);
        Canvas.SetTop(BorderTimeStringView, App.parameter.CountdownText.TextPosTop);

        // Captions pass through FormattedString, so counter placeholders are refilled on every
        // refresh.
        CaptionText1.Text = this.FormattedString(App.parameter.CaptionText1.CaptionText) ?? "";
        CaptionText1.StrokeThickness = 2;
        CaptionText1.Stroke = App.parameter.CaptionText1.OutlineBrush;
        CaptionText1.Fill = App.parameter.CaptionText1.TextBrush;
        CaptionText1.FontSize = App.parameter.CaptionText1.FontSize;
        CaptionText1.FontFamily = new FontFamily(App.parameter.CaptionText1.FontFamilyName);

        Canvas.SetLeft(BorderCaptionText1, App.parameter.CaptionText1.TextPosLeft);
        Canvas.SetTop(BorderCaptionText1, App.parameter.CaptionText1.TextPosTop);

        CaptionText2.Text = this.FormattedString(App.parameter.CaptionText2.CaptionText) ?? "";
        CaptionText2.StrokeThickness = 2;
        CaptionText2.Stroke = App.parameter.CaptionText2.OutlineBrush;
        CaptionText2.Fill = App.parameter.CaptionText2.TextBrush;
        CaptionText2.FontSize = App.parameter.CaptionText2.FontSize;
        CaptionText2.FontFamily = new FontFamily(App.parameter.CaptionText2.FontFamilyName);

        Canvas.SetLeft(BorderCaptionText2, App.parameter.CaptionText2.TextPosLeft);
        Canvas.SetTop(BorderCaptionText2, App.parameter.CaptionText2.TextPosTop);

        CaptionText3.Text = this.FormattedString(App.parameter.CaptionText3.CaptionText) ?? "";
        CaptionText3.StrokeThickness = 2;
        CaptionText3.Stroke = App.parameter.CaptionText3.OutlineBrush;
        CaptionText3.Fill = App.parameter.CaptionText3.TextBrush;
        CaptionText3.FontSize = App.parameter.CaptionText3.FontSize;
        CaptionText3.FontFamily = new FontFamily(App.parameter.CaptionText3.FontFamilyName);

        Canvas.SetLeft(BorderCaptionText3, App.parameter.CaptionText3.TextPosLeft);
        Canvas.SetTop(BorderCaptionText3, App.parameter.CaptionText3.TextPosTop);


        CaptionTimeupText.Text = this.FormattedString(App.parameter.CaptionTimeupText.CaptionText) ?? "";
        CaptionTimeupText.StrokeThickness = 2;
        CaptionTimeupText.Stroke = App.parameter.CaptionTimeupText.OutlineBrush;
        CaptionTimeupText.Fill = App.parameter.CaptionTimeupText.TextBrush;
        CaptionTimeupText.FontSize = App.parameter.CaptionTimeupText.FontSize;
        CaptionTimeupText.FontFamily = new FontFamily(App.parameter.CaptionTimeupText.FontFamilyName);

        Canvas.SetLeft(BorderCaptionTimeupText, App.parameter.CaptionTimeupText.TextPosLeft);
        Canvas.SetTop(BorderCaptionTimeupText, App.parameter.CaptionTimeupText.TextPosTop);

        this.InvalidateVisual();
    }

    /// <summary>
    /// The tag "0", "1" or "2" selects AddTimeSpan1, 2 or 3, and vec 1 adds while -1 subtracts. Any
    /// other tag or vec leaves _countTime unchanged. For example, tag "1", vec -1 and AddTimeSpan2
    /// of 30 s turn 02:00 into 01:30.
    /// </summary>
    public void UpdateCountdownTimer(string tag, int vec)
    {
        if (tag == "0")
        {
            if (vec == 1)
            {
                _countTime += App.parameter.AddTimeSpan1;
            }
            if (vec == -1)
            {
                _countTime -= App.parameter.AddTimeSpan1;
            }
        }
        else if (tag == "1")
        {
            if (vec == 1)
            {
                _countTime += App.parameter.AddTimeSpan2;
            }
            if (vec == -1)
            {
                _countTime -= App.parameter.AddTimeSpan2;
            }
        }
        else if (tag == "2")
        {
            if (vec == 1)
            {
                _countTime += App.parameter.AddTimeSpan3;
            }
            if (vec == -1)
            {
                _countTime -= App.parameter.AddTimeSpan3;
            }
        }

    }

    /// <summary>
    /// Captions are shown and the time-up text hidden. IsRunning is set before
    /// UpdateCountdownWindow so the running background is chosen.
    /// </summary>
    public void StartCountdown()
    {
        // Windowを再反映する
        this.TimeStringView?.Visibility = Visibility.Visible;
        this.CaptionText1?.Visibility = Visibility.Visible;
        this.CaptionText2?.Visibility = Visibility.Visible;
        this.CaptionText3?.Visibility = Visibility.Visible;
        this.CaptionTimeupText?.Visibility = Visibility.Hidden;

        IsRunning = true;
        this.UpdateCountdownWindow();

        // The remaining time is reset to the full duration here, which replaces any earlier
        // UpdateCountdownTimer adjustment.
        _countTime = App.parameter.CountdownTimeSpan;
        _timer.Start();
    }

    /// <summary>
    /// Only the timer stops, so _countTime keeps the remaining time for ReleaseCountdown.
    /// </summary>
    public void PauseCountdown()
    {
        _timer.Stop();
    }

    public void ReleaseCountdown()
    {
        // Ticking resumes from the remaining time without resetting it.
        _timer.Start();
    }

    public void StopCountdown()
    {
        _timer.Stop();

        // Windowを再反映する
        this.TimeStringView?.Visibility = Visibility.Visible;
        this.CaptionText1?.Visibility = Visibility.Visible;
        this.CaptionText2?.Visibility = Visibility.Visible;
        this.CaptionText3?.Visibility = Visibility.Visible;
        // Unlike StartCountdown, the time-up text is left visible here along with the captions.
        this.CaptionTimeupText?.Visibility = Visibility.Visible;

        // Clearing IsRunning before the refresh makes transparent mode show the half-transparent
        // background again.
        IsRunning = false;
        this.UpdateCountdownWindow();
    }

    #endregion

    #region "プライベートなメソッド"
    private void Timer_Tick(object? state, System.EventArgs e)
    {
        // Each tick takes off one second; the display is refreshed from _countTime, not from the
        // setting.
        _countTime = _countTime.Subtract(_oneSec);
        TimeStringView.Text = this.FormattedString(_countTime) ?? "";

        // カウントダウン中の音声
        switch (_countTime.TotalSeconds)
        {
            // TotalSeconds is a double matched by exact value, so with whole-second durations
            // Sound1 plays at 3, 2 and 1 seconds left and Sound2 at 0.
            case 3:
            case 2:
            case 1:
                if (App.parameter.CountdownSound1Path != null)
                {
                    player.Open(new Uri(App.parameter.CountdownSound1Path));
                    player.Play();
                }
                break;
            case 0:
                if (App.parameter.CountdownSound2Path != null)
                {
                    player.Open(new Uri(App.parameter.CountdownSound2Path));
                    player.Play();
                }
                break;
            default:
                break;
        }

        // Using <= also stops a countdown that UpdateCountdownWindow or an adjustment pushed below
        // zero, e.g. from 00:00:00 to -1 s.
        if (_countTime.TotalSeconds <= 0)
        {
            // At time-up, the countdown and captions are hidden and only the time-up text stays.
            _timer.Stop();

            // Windowを再反映する
            this.CaptionTimeupText?.Visibility = Visibility.Visible;
            this.TimeStringView?.Visibility = Visibility.Hidden;
            this.CaptionText1?.Visibility = Visibility.Hidden;
            this.CaptionText2?.Visibility = Visibility.Hidden;
            this.CaptionText3?.Visibility = Visibility.Hidden;

        }
    }
    #endregion

    #region "マウス操作のイベント"

    /// <summary>
    /// This is set by StartCountdown and StopCountdown, and read by UpdateCountdownWindow to choose
    /// the transparent background.
    /// </summary>
    private bool IsRunning = false;

    private bool isDragging = false; // ドラッグ中かどうかの判定用
    private UIElement? currentElement; // ドラッグ中の要素
    private Point mouseOffset;       // 要素の始点からのマウスのオフセット

    /// <summary>
    /// Moves a text element by the thumb's drag delta and stores the new position in that element's
    /// settings.
    /// </summary>
    private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
        if (sender is Thumb thumb)
        {
            // Thumb が Grid の直下にあることを確認
            if (thumb.Parent is Grid grid)
            {
                // Grid を包む Border の移動先の座標を計算
                double newLeft = Canvas.GetLeft((Border)grid.Parent) + e.HorizontalChange;
                double newTop = Canvas.GetTop((Border)grid.Parent) + e.VerticalChange;

                // For example, a Border at Left 100 dragged by HorizontalChange 5 moves to 105.
                Canvas.SetLeft((Border?)grid.Parent, newLeft);
                Canvas.SetTop((Border?)grid.Parent, newTop);

                // The thumb's Tag picks which setting is saved, from "0" for the countdown to "4"
                // for the time-up text. Unknown tags fall back to the countdown text.
                switch (thumb.Tag as string)
                {
                    case "0":
                        App.parameter.CountdownText.TextPosTop = newTop;
                        App.parameter.CountdownText.TextPosLeft = newLeft;
                        break;
                    case "1":
                        App.parameter.CaptionText1.TextPosTop = newTop;
                        App.parameter.CaptionText1.TextPosLeft = newLeft;
                        break;
                    case "2":
                        App.parameter.CaptionText2.TextPosTop = newTop;
                        App.parameter.CaptionText2.TextPosLeft = newLeft;
                        break;
                    case "3":
                        App.parameter.CaptionText3.TextPosTop = newTop;
                        App.parameter.CaptionText3.TextPosLeft = newLeft;
                        break;
                    case "4":
                        App.parameter.CaptionTimeupText.TextPosTop = newTop;
                        App.parameter.CaptionTimeupText.TextPosLeft = newLeft;
                        break;
                    default:
                        App.parameter.CountdownText.TextPosTop = newTop;
                        App.parameter.CountdownText.TextPosLeft = newLeft;
                        break;
                }
            }
        }
    }

    // 文字列上にマウスカーソルを移動させ、マウスホイールを上下に移動させると、その文字列の大きさを調整する
    private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // Only the first child of the Grid is resized, and only when it is an OutlinedTextBlock.
        if (sender is Grid grid)
        {
            if (grid.Children[0] is OutlinedTextBlock outlinedTextBlock)
            {
                // Only the wheel direction counts, so a Delta of 120 or 240 both change the size
                // by exactly 1 point.
                var tVec = e.Delta > 0 ? 1 : -1;

                // The Grid's Tag maps to a setting the same way as the thumb tags, with the
                // countdown text as fallback.
                switch (grid.Tag as string)
                {
                    case "0":
                        App.parameter.CountdownText.FontSize += tVec;
                        break;
                    case "1":
                        App.parameter.CaptionText1.FontSize += tVec;
                        break;
                    case "2":
                        App.parameter.CaptionText2.FontSize += tVec;
                        break;
                    case "3":
                        App.parameter.CaptionText3.FontSize += tVec;
                        break;
                    case "4":
                        App.parameter.CaptionTimeupText.FontSize += tVec;
                        break;
                    default:
                        App.parameter.CountdownText.FontSize += tVec;
                        break;
                }

                // The visible block is updated directly so the change shows without a full
                // UpdateCountdownWindow call.
                outlinedTextBlock.FontSize = outlinedTextBlock.FontSize + tVec;
            }
        }
        // The wheel event is marked handled even when the sender is not a Grid, so it does not
        // reach other handlers.
        e.Handled = true;

    }

    #endregion
}
