using System.IO;
using System.Text.Json;

namespace NotManualCounter.Parameters;

/// <summary>
/// Every setting of the program. App.parameter is the one shared instance; it is read from the
/// config file at startup and written back on exit.
/// </summary>
public class Parameter
{
    /// <summary>
    /// The config file, under the user's application-data folder.
    /// </summary>
    private static readonly string ConfigPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NotManualCounter", "config.json");

    public double CounterControlPosTop { get; set; } = 40;
    public double CounterControlPosLeft { get; set; } = 1100;

    public double ContentPosLeft { get; set; } = 440;
    public double ContentPosTop { get; set; } = 40;
    public double ContentSizeWidth { get; set; } = 640;
    public double ContentSizeHeight { get; set; } = 400;

    public int Counter1 { get; set; }
    public int Counter2 { get; set; }
    public int Counter3 { get; set; }

    public TimeSpan CountdownTimeSpan { get; set; } = TimeSpan.FromMinutes(5);
    public TimeSpan AddTimeSpan1 { get; set; } = TimeSpan.FromMinutes(1);
    public TimeSpan AddTimeSpan2 { get; set; } = TimeSpan.FromMinutes(1);
    public TimeSpan AddTimeSpan3 { get; set; } = TimeSpan.FromMinutes(1);

    public bool ContentsWindowTransparent { get; set; }

    /// <summary>
    /// Absolute paths, or null for none.
    /// </summary>
    public string? BackGroundBitmapPath { get; set; }
    public string? CountdownSound1Path { get; set; }
    public string? CountdownSound2Path { get; set; }

    public TextParameter CountdownText { get; set; } = new() { TextPosLeft = 20, TextPosTop = 20 };
    public TextParameter CaptionText1 { get; set; } = new() { CaptionText = "カウンター1 : {0}", TextPosLeft = 20, TextPosTop = 100 };
    public TextParameter CaptionText2 { get; set; } = new() { CaptionText = "カウンター2 : {1}", TextPosLeft = 20, TextPosTop = 170 };
    public TextParameter CaptionText3 { get; set; } = new() { CaptionText = "カウンター3 : {2}", TextPosLeft = 20, TextPosTop = 240 };
    public TextParameter CaptionTimeupText { get; set; } = new() { CaptionText = "タイムアップ", TextPosLeft = 20, TextPosTop = 310 };

    /// <summary>
    /// Fills this instance from the config file. Without a file (the first run) the defaults stay,
    /// and so does every value that the file lacks.
    /// </summary>
    public void ConfigReader()
    {
        if (!File.Exists(ConfigPath))
        {
            return;
        }

        var saved = JsonSerializer.Deserialize<Parameter>(File.ReadAllText(ConfigPath));
        if (saved is null)
        {
            return;
        }

        foreach (var property in typeof(Parameter).GetProperties())
        {
            property.SetValue(this, property.GetValue(saved));
        }
    }

    /// <summary>
    /// Writes every value to the config file, so that the next start gets them back.
    /// </summary>
    public void ConfigWriter()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath)!);
        File.WriteAllText(ConfigPath, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
    }
}
