using System.ComponentModel;
using System.Windows;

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
    /// Opens the content window where it was last placed, and the control window, both owned by
    /// this window so that the control window can reach the content window through it.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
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
