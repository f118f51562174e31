using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using NotManualCounter.Parameters;

namespace NotManualCounter;

/// <summary>
/// MainWindow.xaml の相互作用ロジック
/// </summary>
public partial class MainWindow : Window
{
    private CountentWindow? _countentWindow;
    private CountControlWindow? _countControlWindow;

    /// <summary>
    /// Pause toggles between PauseCountdown and ReleaseCountdown; Start and Stop end a pause.
    /// </summary>
    private bool _isPaused = false;

    public MainWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Fills the settings controls from App.parameter, then opens the content window where it was
    /// last placed, and the control window, both owned by this window so that the control window
    /// can reach the content window through it.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // 設定値を各コントロールに反映する
        CountdownTimeSlider.Value = App.parameter.CountdownTimeSpan.TotalMinutes;
        AddTimeSlider1.Value = App.parameter.AddTimeSpan1.TotalMinutes;
        AddTimeSlider2.Value = App.parameter.AddTimeSpan2.TotalMinutes;
        AddTimeSlider3.Value = App.parameter.AddTimeSpan3.TotalMinutes;

        CaptionTextBox1.Text = App.parameter.CaptionText1.CaptionText;
        CaptionTextBox2.Text = App.parameter.CaptionText2.CaptionText;
        CaptionTextBox3.Text = App.parameter.CaptionText3.CaptionText;
        CaptionTimeupTextBox.Text = App.parameter.CaptionTimeupText.CaptionText;

        TransparentCheckBox.IsChecked = App.parameter.ContentsWindowTransparent;
        ShowFilePaths();

        _countentWindow = new CountentWindow
        {
            Owner = this,
            Left = App.parameter.ContentPosLeft,
            Top = App.parameter.ContentPosTop,
            Width = App.parameter.ContentSizeWidth,
            Height = App.parameter.ContentSizeHeight,
        };
        _countentWindow.Show();

        _countControlWindow = new CountControlWindow { Owner = this };
        _countControlWindow.Show();
    }

    /// <summary>
    /// Closes the other two windows, whose Closing handlers save their places; the application then
    /// exits and writes the config.
    /// </summary>
    private void Window_Closing(object sender, CancelEventArgs e)
    {
        _countControlWindow?.Close();
        _countentWindow?.Close();
    }

    #region "設定コントロールのイベント"
    /// <summary>
    /// Each slider holds its time in whole minutes.
    /// </summary>
    private void TimeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        var time = TimeSpan.FromMinutes(e.NewValue);

        if (sender == CountdownTimeSlider)
            App.parameter.CountdownTimeSpan = time;
        else if (sender == AddTimeSlider1)
            App.parameter.AddTimeSpan1 = time;
        else if (sender == AddTimeSlider2)
            App.parameter.AddTimeSpan2 = time;
        else if (sender == AddTimeSlider3)
            App.parameter.AddTimeSpan3 = time;

        ProxyUpdateContentWindow();
    }

    private void CaptionTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (sender == CaptionTextBox1)
            App.parameter.CaptionText1.CaptionText = CaptionTextBox1.Text;
        else if (sender == CaptionTextBox2)
            App.parameter.CaptionText2.CaptionText = CaptionTextBox2.Text;
        else if (sender == CaptionTextBox3)
            App.parameter.CaptionText3.CaptionText = CaptionTextBox3.Text;
        else if (sender == CaptionTimeupTextBox)
            App.parameter.CaptionTimeupText.CaptionText = CaptionTimeupTextBox.Text;

        ProxyUpdateContentWindow();
    }

    /// <summary>
    /// Tags "0" to "4" pick the countdown, captions 1 to 3 and the time-up text. The dialog's
    /// choice is stored only on OK.
    /// </summary>
    private void FontButton_Click(object sender, RoutedEventArgs e)
    {
        TextParameter text = ((sender as Button)?.Tag as string) switch
        {
            "1" => App.parameter.CaptionText1,
            "2" => App.parameter.CaptionText2,
            "3" => App.parameter.CaptionText3,
            "4" => App.parameter.CaptionTimeupText,
            _ => App.parameter.CountdownText,
        };

        var dialog = new FontSelectWindow(text.TextColorName, text.OutlineColorName, text.FontFamilyName, text.FontSize)
        {
            Owner = this,
        };
        if (dialog.ShowDialog() == true)
        {
            text.TextColorName = dialog.ForeGroundColorBrushColor;
            text.OutlineColorName = dialog.OutlineColorBrushColor;
            text.FontFamilyName = dialog.TextFontFamilyName;
            text.FontSize = dialog.TextFontSize;

            ProxyUpdateContentWindow();
        }
    }

    private void TransparentCheckBox_Click(object sender, RoutedEventArgs e)
    {
        App.parameter.ContentsWindowTransparent = TransparentCheckBox.IsChecked == true;
        ProxyUpdateContentWindow();
    }

    private void BackGroundBitmapButton_Click(object sender, RoutedEventArgs e)
    {
        App.parameter.BackGroundBitmapPath = SelectFile("画像|*.bmp;*.png;*.jpg;*.jpeg;*.gif");
        ShowFilePaths();
        ProxyUpdateContentWindow();
    }

    private void CountdownSound1Button_Click(object sender, RoutedEventArgs e)
    {
        App.parameter.CountdownSound1Path = SelectFile("音声|*.wav;*.mp3;*.wma");
        ShowFilePaths();
    }

    private void CountdownSound2Button_Click(object sender, RoutedEventArgs e)
    {
        App.parameter.CountdownSound2Path = SelectFile("音声|*.wav;*.mp3;*.wma");
        ShowFilePaths();
    }

    /// <summary>
    /// The chosen file's full path, or null (none) when the dialog is cancelled.
    /// </summary>
    private string? SelectFile(string filter)
    {
        var dialog = new OpenFileDialog { Filter = filter };
        return dialog.ShowDialog(this) == true ? dialog.FileName : null;
    }

    private void ShowFilePaths()
    {
        BackGroundBitmapPathText.Text = App.parameter.BackGroundBitmapPath ?? "なし";
        CountdownSound1PathText.Text = App.parameter.CountdownSound1Path ?? "なし";
        CountdownSound2PathText.Text = App.parameter.CountdownSound2Path ?? "なし";
    }
    #endregion

    #region "パブリックなメソッド"
    public void ProxyUodateCountdownTomer(string tag, int vec)
    {
        _countentWindow?.UpdateCountdownTimer(tag, vec);
    }

    public void ProxyUpdateContentWindow()
    {
        _countentWindow?.UpdateCountdownWindow();
    }

    public void ProxyStartTimer()
    {
        _isPaused = false;
        _countentWindow?.StartCountdown();
    }

    public void ProxyPauseTimer()
    {
        if (_isPaused)
        {
            _countentWindow?.ReleaseCountdown();
        }
        else
        {
            _countentWindow?.PauseCountdown();
        }
        _isPaused = !_isPaused;
    }

    public void ProxyStopTimer()
    {
        _isPaused = false;
        _countentWindow?.StopCountdown();
    }
    #endregion
}
