/*
 * A numeric entry control that filters what can be typed or pasted into its inner text box and
 * validates the value when keyboard focus leaves. Typing is limited to digits and a single decimal
 * mark, spaces are swallowed, and a paste is cancelled unless its text parses as a float. On
 * losing focus, the text is mapped to the culture's decimal separator, reformatted and checked
 * against optional minimum and maximum limits; any error is shown through PathHata and a tooltip.
 * While an error is shown, the focus change is cancelled. OldValue, captured on gaining focus,
 * lets unchanged text skip validation.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace BRIRAVAN
{
    public partial class CustomDecimalTextBox : UserControl
    {
        /// <summary>
        /// Each instance gets its own brush objects from these initializers. Several of these
        /// fields are public, so callers can change them directly as well as through the matching
        /// properties.
        /// </summary>
        Brush _Custom_BorderBrush = Brushes.Black;
        public Brush _Custom_BorderBrushFocus = (Brush)new BrushConverter().ConvertFromString("#FF38FCC4");

        public Thickness _Custom_BorderThickness = new Thickness(1, 1, 1, 1);
        Brush _Custom_Background = (Brush)new BrushConverter().ConvertFromString("#FF3C4244");
        public Brush _Custom_BackgroundOver = (Brush)new BrushConverter().ConvertFromString("#FF535D60");
        public Brush _Custom_Foreground = Brushes.White;
        public Brush _Custom_ForegroundFocus = Brushes.White;
        /// <summary>
        /// Custom_Text is the only dependency property here. It defaults to an empty string, which
        /// Custom_Decimal reads as 0.
        /// </summary>
        public static readonly DependencyProperty Custom_TextProperty = DependencyProperty.Register("Custom_Text", typeof(string), typeof(CustomDecimalTextBox), new FrameworkPropertyMetadata(string.Empty));
        /// <summary>
        /// Holds the inner box's text as captured on gaining focus or when an error was shown. It
        /// is compared against the normalized text when focus is lost.
        /// </summary>
        string OldValue = string.Empty;
        /// <summary>
        /// One tooltip per instance, reused to pop up whichever error message PathHata carries at
        /// the time.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();

        public CustomDecimalTextBox()
        {
            InitializeComponent();

            // Register the event handler for the DataObject.Pasting event.
            DataObject.AddPastingHandler(InnerText, OnPaste);
            // NaN means no limit. These assignments run after InitializeComponent but before any
            // attribute values from where the control is used are applied, so limits set in markup
            // are kept.
            Custom_MaxValue = float.NaN;
            Custom_MinValue = float.NaN;

        }

        [Description("Varsayılan sayı değeri")]
        [Category("Ek Özellikler")]
        public string Custom_Text
        {
            get { return (string)GetValue(Custom_TextProperty); }
            set
            {
                SetValue(Custom_TextProperty, value);
            }
        }

        [Description("Varsayılan sayı değeri")]
        [Category("Ek Özellikler")]
        public decimal Custom_Decimal
        {
            get
            {
                // Dot and comma are both mapped to the culture's separator, so "1.5" and "1,5"
                // read alike; text holding a thousands mark or an empty string reads as 0.
                decimal.TryParse(Custom_Text.Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).
                                 Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator), out decimal result);
                return result;
            }
            set
            {
                // ToString formats with the current culture, so the getter's separator mapping
                // reads the value back. For example, 2.5 becomes "2,5" under a comma culture and
                // is read again as 2.5.
                Custom_Text = value.ToString();
            }
        }

        [Description("Normal Çerçeve Rengi")]
        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Brush), "Black")]
        public Brush Custom_BorderBrush
        {
            get
            {
                return _Custom_BorderBrush;
            }
            set { _Custom_BorderBrush = value; }
        }

        [Description("Focus Çerçeve Rengi")]
        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Brush), "#FF38FCC4")]
        public Brush Custom_BorderBrushFocus
        {
            get
            {
                return _Custom_BorderBrushFocus;
            }
            set { _Custom_BorderBrushFocus = value; }
        }

        [Description("Normal Çizgi Kalınlığı")]
        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Thickness), "1,1,1,1")]
        public Thickness Custom_BorderThickness
        {
            get
            {
                return _Custom_BorderThickness;
            }
            set { _Custom_BorderThickness = value; }
        }

        [Description("Zemin Rengi")]
        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Brushes), "#FF3C4244")]
        public Brush Custom_Background
        {
            get { return _Custom_Background; }
            set
            {
                _Custom_Background = value;
            }
        }

        [Description("Over Zemin Rengi")]
        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Brush), "#FF535D60")]
        public Brush Custom_BackgroundOver
        {
            get
            {
                return _Custom_BackgroundOver;
            }
            set { _Custom_BackgroundOver = value; }
        }

        [Description("Yazı Rengi")]
        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Brush), "White")]
        public Brush Custom_Foreground
        {
            get
            {
                return _Custom_Foreground;
            }
            set { _Custom_Foreground = value; }
        }

        [Description("Focus Yazı Rengi")]
        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Brush), "White")]
        public Brush Custom_ForegroundFocus
        {
            get
            {
                return _Custom_ForegroundFocus;
            }
            set { _Custom_ForegroundFocus = value; }
        }

        [Description("Cihaza ile textbox için bağlantı indexi")]
        [Category("Ek Özellikler")]
        public int Custom_CihazIndexKod { get; set; }

        [Description("Yazılabilecek en büyük değer")]
        [Category("Ek Özellikler")]
        public float Custom_MaxValue { get; set; }

        [Description("Yazılabilecek en küçük değer")]
        [Category("Ek Özellikler")]
        public float Custom_MinValue { get; set; }

        private void InnerText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox item = sender as TextBox;
            // Matches any run of characters other than digits, comma, dot and the culture's
            // decimal separator. A minus sign is outside this set, so negative numbers cannot be
            // typed.
            Regex izinsizKarakter = new Regex("[^0-9,." + Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]+");
            Regex rakamDisi = new Regex("[^0-9]+");

            if (!izinsizKarakter.IsMatch(e.Text))
            {
                // Input that passes the first check but is not all digits is a decimal mark. It is
                // refused when the box already holds a comma, dot or culture separator: typing ","
                // after "12" is accepted, but "." after "1,5" is refused.
                if (rakamDisi.IsMatch(e.Text))
                {
                    if (item.Text.IndexOf(",") > -1 || item.Text.IndexOf(".") > -1 || item.Text.IndexOf(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator) > -1)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void InnerText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed at key-down, so it never reaches the box as text.
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Get the Text property from the clipboard.
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                // The trimmed text is only parsed as a test; if the paste goes ahead, the
                // clipboard text itself is inserted. A parsable value such as "-5" therefore gets
                // in even though a minus can't be typed.
                string text = Convert.ToString(e.DataObject.GetData(DataFormats.Text)).Trim();
                float result;

                // Call the parse method and cancel the command when no match.
                try
                {
                    // float.TryParse uses the current culture, so which pastes pass depends on
                    // that culture's separators.
                    if (!float.TryParse(text, out result))
                    {
                        e.CancelCommand();
                    }
                }
                catch (Exception)
                {
                    e.CancelCommand();
                    throw;
                }
            }
            else
            {
                // Clipboard content with no text form is refused outright.
                e.CancelCommand();
            }
        }

        private void InnerText_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox item = sender as TextBox;
            // Both marks are mapped to the culture separator before parsing. Under a comma
            // culture, "1.50" becomes "1,50".
            string text = item.Text.Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).
                                    Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);


            // Empty text clears any error; text matching the value held when focus arrived skips
            // validation and keeps the previous error state.
            if (text.Length == 0)
            {
                PathHata.Visibility = Visibility.Hidden;
                PathHata.ToolTip = "";
            }
            else if (OldValue != text)
            {
                float result = float.NaN;

                // Worked case: under a comma culture with an empty OldValue, "1.50" parses to 1.5,
                // whose ToString is "1,5", so the box is rewritten to "1,5". If Custom_MaxValue is
                // 1, the next check then marks the text red.
                if (float.TryParse(text, out result))
                {


                    // The reformatted text is written back into the box, with the caret at its end.
                    if (text != result.ToString())
                    {
                        text = result.ToString();
                        item.Text = text;
                        item.Select(text.Length, 0);
                    }


                    // The maximum is tested first, and only one message is ever shown. A limit
                    // left at NaN is skipped.
                    if (!float.IsNaN(Custom_MaxValue) && result > Custom_MaxValue)
                    {
                        item.Foreground = Brushes.Red;
                        PathHata.Visibility = Visibility.Visible;
                        PathHata.ToolTip = "Yazmış olduğunuz sayı, '" + Custom_MaxValue.ToString() + "' değerinden fazla olduğu için lütfen daha küçük bir sayı yazınız.";
                    }
                    else if (!float.IsNaN(Custom_MinValue) && result < Custom_MinValue)
                    {
                        item.Foreground = Brushes.Red;
                        PathHata.Visibility = Visibility.Visible;
                        PathHata.ToolTip = "Yazmış olduğunuz sayı, '" + Custom_MinValue.ToString() + "' değerinden az olduğu için lütfen daha büyük bir sayı yazınız.";
                    }
                    else
                    {
                        // A value within limits is drawn in ARGB 255,56,252,196, and any earlier
                        // error is hidden.
                        item.Foreground = new SolidColorBrush(Color.FromArgb(255, 56, 252, 196));
                        PathHata.Visibility = Visibility.Hidden;
                        PathHata.ToolTip = "";
                    }
                }
                else
                {
                    // Text that doesn't parse, such as a lone separator, turns red and gets the
                    // not-a-number message.
                    item.Foreground = Brushes.Red;
                    PathHata.Visibility = Visibility.Visible;
                    PathHata.ToolTip = "Yazılan değer sayısal bir değer değil.";
                }
            }

            // This is checked after every branch, so an error left from an earlier pass still
            // blocks focus even when validation was skipped.
            if (PathHata.Visibility == Visibility.Visible)
            {
                // Storing the current text means a second attempt to leave with the same text
                // skips validation, keeps the error visible and is cancelled again. Focus stays in
                // the box until the text is changed or cleared.
                OldValue = ((TextBox)sender).Text;
                // Marking the preview event as handled cancels the focus change, so the caret
                // stays in the box.
                e.Handled = true;

                // Eğer hata mesajı varsa, ToolTip'i etkinleştir
                if (PathHata.ToolTip != null && PathHata.ToolTip.ToString().Length > 0)
                {
                    toolTip.Content = PathHata.ToolTip;
                    // With StaysOpen false, the popup closes on the next click made away from it.
                    toolTip.StaysOpen = false;
                    toolTip.IsOpen = true;
                }
            }
        }

        private void InnerText_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Captures the raw text at focus, so leaving without edits skips validation.
            OldValue = ((TextBox)sender).Text;
        }

    }
}
