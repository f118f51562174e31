using System.Text.Json.Serialization;
using System.Windows.Media;

namespace NotManualCounter.Parameters;

/// <summary>
/// The settings of one text of the content window: its pattern, colours, font and place.
/// </summary>
public class TextParameter
{
    /// <summary>
    /// The pattern shown, where {0} to {2} are Counter1 to Counter3.
    /// </summary>
    public string? CaptionText { get; set; }

    /// <summary>
    /// Colours are kept as the names of the public static properties of <see cref="Colors"/>,
    /// the names that FontSelectWindow lists and hands back.
    /// </summary>
    public string TextColorName { get; set; } = "Black";
    public string OutlineColorName { get; set; } = "White";

    public double FontSize { get; set; } = 32;
    public string FontFamilyName { get; set; } = "Meiryo UI";

    public double TextPosLeft { get; set; }
    public double TextPosTop { get; set; }

    [JsonIgnore]
    public Brush TextBrush => (Brush)new BrushConverter().ConvertFromString(TextColorName)!;

    [JsonIgnore]
    public Brush OutlineBrush => (Brush)new BrushConverter().ConvertFromString(OutlineColorName)!;
}
