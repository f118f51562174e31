/*
 * A dialog for picking a text color, an outline color, a font family and a font size of at least
 * 21, starting from the constructor's arguments. The constructor fills both color lists from the
 * public static properties of Colors and the font list from the sorted system font names, then
 * preselects the given values. Selection handlers copy the current choices into the public
 * properties. Every font-size event goes through ConvInt and FontSizeUIModify, which either store
 * a valid size or disable the buttons and tint the box red.
 */
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace NotManualCounter
{
    /// <summary>
    /// FontSelectWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class FontSelectWindow : Window
    {
        /// <summary>
        /// The color properties hold color names as they appear in the combo boxes, and they keep
        /// these defaults until the color selection handler runs.
        /// </summary>
        public string ForeGroundColorBrushColor { get; set; } = "Black";
        public string OutlineColorBrushColor { get; set; } = "White";

        public string TextFontFamilyName { get; set; } = "Meiryo UI";
        public double TextFontSize { get; set; } = 32;
        public FontSelectWindow(
            string fg,
            string bg,
            string fm,
            double fs)
        {
            InitializeComponent();

            // Items.Add below only works while ItemsSource is unset, so any bound source is
            // cleared first.
            ComboBoxForegroundColor.ItemsSource = null;
            ComboBoxOutlineColor.ItemsSource = null;
            ComboBoxFontFamily.ItemsSource = null;

            //Color
            System.Reflection.PropertyInfo[] properties = typeof(System.Windows.Media.Colors).GetProperties(BindingFlags.Static | BindingFlags.Public);

            foreach (System.Reflection.PropertyInfo p in properties)
            {
                ComboBoxForegroundColor.Items.Add(p.Name);
                ComboBoxOutlineColor.Items.Add(p.Name);
            }

            //FontType
            foreach (string f in System.Windows.Media.Fonts.SystemFontFamilies.Select(f => f.Source).OrderBy(name => name))
            {
                ComboBoxFontFamily.Items.Add(f);
            }

            // A null or unlisted name matches no item, so that list starts with nothing selected;
            // note that bg sets the outline color.
            ComboBoxForegroundColor.SelectedValue = (fg ?? "");
            ComboBoxOutlineColor.SelectedValue = (bg ?? "");

            ComboBoxFontFamily.SelectedValue = fm ?? "";

            // fs.ToString can produce a fraction such as 32.5, which ConvInt rejects whenever this
            // text is parsed.
            TextBoxFontSize.Text = fs.ToString();

            TextFontFamilyName = fm ?? "";
            this.TextFontSize = fs;
        }

        private void ComboBoxFontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox? cb = sender as ComboBox;

            if (cb is not null)
            {
                TextFontFamilyName = cb.SelectedValue?.ToString() ?? "";
            }
        }

        /// <summary>
        /// Returns the parsed whole number only when it is 21 or more; anything else, such as "abc"
        /// or "20", gives -100, which FontSizeUIModify treats as invalid.
        /// </summary>
        private int ConvInt(string text)
        {
            if (int.TryParse(text, out int number) && number >= 21)
            {
                return number;
            }
            else
            {
                return -100;
            }
        }

        /// <summary>
        /// Any value above zero counts as valid, because ConvInt never returns 1 to 20; the ?.
        /// writes skip any control that is still null.
        /// </summary>
        private void FontSizeUIModify(double value)
        {
            if (value > 0)
            {
                TextFontSize = value;
                ButtonPlus?.IsEnabled = true;
                ButtonMinus?.IsEnabled = true;
                ButtonOK?.IsEnabled = true;
                // Writing the text raises TextChanged, which re-parses the new value through
                // ConvInt.
                TextBoxFontSize?.Text = value.ToString();
                TextBoxFontSize?.Background = System.Windows.Media.Brushes.White;
            }
            else
            {
                ButtonPlus?.IsEnabled = false;
                ButtonMinus?.IsEnabled = false;
                ButtonOK?.IsEnabled = false;
                TextBoxFontSize?.Background = System.Windows.Media.Brushes.OrangeRed;
            }
        }

        private void TextBoxFontSize_GotFocus(object sender, RoutedEventArgs e)
        {
            FontSizeUIModify(ConvInt(TextBoxFontSize.Text));
        }

        private void TextBoxFontSize_LostFocus(object sender, RoutedEventArgs e)
        {
            FontSizeUIModify(ConvInt(TextBoxFontSize.Text));
        }

        private void ButtonPlus_Click(object sender, RoutedEventArgs e)
        {
            // Invalid text gives -100 + 1 = -99, which is still invalid, so Plus cannot repair a
            // bad entry; there is no upper limit.
            FontSizeUIModify(ConvInt(TextBoxFontSize.Text) + 1);
        }

        private void TextBoxFontSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            FontSizeUIModify(ConvInt(TextBoxFontSize.Text));
        }

        private void ButtonMinus_Click(object sender, RoutedEventArgs e)
        {
            // The size stays at the minimum of 21 instead of going below it.
            int size = ConvInt(TextBoxFontSize.Text);
            FontSizeUIModify(size > 21 ? size - 1 : size);
        }

        /// <summary>
        /// Reads both lists on every call, so this one handler can serve either combo box.
        /// </summary>
        private void ComboBoxColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ForeGroundColorBrushColor = ComboBoxForegroundColor.SelectedValue?.ToString() ?? "";
            this.OutlineColorBrushColor = ComboBoxOutlineColor.SelectedValue?.ToString() ?? "";
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
