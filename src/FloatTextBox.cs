/*
 * Two WPF text boxes, one for decimal and one for float, limit typing to number characters,
 * reformat the text with OndalikFormat when focus leaves after an edit, and record whether the
 * value is in range. GotFocus copies the text into OldValue. LostFocus compares against that copy,
 * parses, rewrites Text and sets the two status fields, and setting SayiDegisikDurumu also
 * recolours the text. Preview key and text handlers filter input before it reaches Text. A paste
 * handler either replaces the whole text with the formatted pasted number or cancels the paste.
 * The decimal box reverts unparseable text and clamps values set through Value; the float box does
 * neither.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BRIRAVAN
{
    /// <summary>
    /// The number lives only in Text, and Value parses it on every read, so whatever the handlers
    /// below let into Text is what callers get back.
    /// </summary>
    public class DecimalTextBox : TextBox
    {
        /// <summary>
        /// Holds the result of the last range check in OnLostFocus and is read through
        /// ValueDegerDurumu(); the Value setter and paste leave it untouched.
        /// </summary>
        private SayiDegeriGecerlilikDurumu privateValueDegerDurumu;
        /// <summary>
        /// Backing field for SayiDegisikDurumu; set it through the property so the foreground
        /// colour follows.
        /// </summary>
        private SayiDegisiklikDurumu privateSayiDegisikDurumu;
        /// <summary>
        /// Upper bound; the default decimal.MaxValue leaves values unbounded. The Value setter
        /// clamps to it, while OnLostFocus only flags values above it.
        /// </summary>
        public decimal MaxValue
        {
            get;
            set;
        } = decimal.MaxValue;

        /// <summary>
        /// Lower bound, used the same way as MaxValue.
        /// </summary>
        public decimal MinValue
        {
            get;
            set;
        } = decimal.MinValue;

        /// <summary>
        /// Format for every value written back to Text. With the default "N", the text gets group
        /// separators and the culture's default decimals, so 1234.5 becomes "1,234.50" under en-US.
        /// </summary>
        public string OndalikFormat
        {
            get;
            set;
        } = "N";
        /// <summary>
        /// Text captured on GotFocus; OnLostFocus does nothing while Text still equals it, and
        /// restores it when an edit does not parse.
        /// </summary>
        string OldValue = string.Empty;

        ToolTip toolTip = new ToolTip();
        /// <summary>
        /// The control subscribes to its own events, so every instance filters input and reformats
        /// on focus loss without further setup.
        /// </summary>
        public DecimalTextBox()
        {
            this.PreviewTextInput += OnPreviewTextInput;
            this.GotFocus += OnGotFocus;
            this.LostFocus += OnLostFocus;
            this.PreviewKeyDown += OnPreviewKeyDown;
            DataObject.AddPastingHandler(this, OnPaste);
        }

        /// <summary>
        /// Parses with decimal.TryParse under the current culture and its default number style,
        /// which accepts group separators and a sign. On failure it returns false with Sayi set to
        /// zero.
        /// </summary>
        private bool StringToDecimal(string Str, out decimal Sayi)
        {
            decimal deger = new decimal();
            try
            {
                if (Decimal.TryParse(Str, out deger))
                {
                    Sayi = deger;
                    return true;
                }
                else
                {
                    Sayi = new decimal();
                    return false;
                }
            }
            catch (Exception)
            {
                Sayi = new decimal();
                return false;
            }
        }

        public SayiDegeriGecerlilikDurumu ValueDegerDurumu()
        {
            return privateValueDegerDurumu;
        }

        /// <summary>
        /// Setting this stores the state and recolours Foreground: Hatali is red, DeğisVar is a
        /// fixed green tone, and Normal or any other value is opaque white.
        /// </summary>
        public SayiDegisiklikDurumu SayiDegisikDurumu
        {
            get
            {
                return privateSayiDegisikDurumu;
            }
            set
            {
                privateSayiDegisikDurumu = value;
                switch (value)
                {
                    case SayiDegisiklikDurumu.Normal:
                        this.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                        break;

                    case SayiDegisiklikDurumu.DeğisVar:
                        this.Foreground = new SolidColorBrush(Color.FromArgb(255, 56, 252, 196));
                        break;

                    case SayiDegisiklikDurumu.Hatali:
                        this.Foreground = Brushes.Red;
                        break;

                    default:
                        this.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                        break;
                }
            }
        }

        public decimal Value
        {
            set
            {
                // Clamps into [MinValue, MaxValue] before formatting: with MaxValue 100, assigning
                // 150 shows "100.00" under "N" in en-US. Neither status field is updated here.
                if (value <= MaxValue)
                {
                    if (value >= MinValue)
                    {
                        this.Text = value.ToString(OndalikFormat);
                    }
                    else
                    {
                        this.Text = MinValue.ToString(OndalikFormat);
                    }
                }
                else
                {
                    this.Text = MaxValue.ToString(OndalikFormat);
                }
            }
            // Parses Text as it is shown, so formatted text such as "1,234.50" reads back as
            // 1234.5 in en-US; empty or unparseable text yields 0.
            get
            {
                decimal ret = new decimal();
                this.Text.Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                StringToDecimal(this.Text, out ret);

                return ret;
            }
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            OldValue = this.Text;

        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Runs only if the text changed since focus was gained, so tabbing through leaves the
            // text and both statuses as they were.
            if (OldValue != Text)
            {
                decimal deger = new decimal();
                // Both '.' and ',' are mapped to the culture separator, so "1.5" and "1,5" parse
                // alike. The text as it is is tried only when that fails, so a value shown with
                // group separators, such as "1,234.50", still parses.
                string Dtmp = Text.Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                // If neither attempt parses, as with "1.2.3" in en-US, the text reverts to
                // OldValue and both status fields keep their earlier values.
                if (StringToDecimal(Dtmp, out deger) || StringToDecimal(Text, out deger))
                {
                    // The text is rewritten before the range check, so an out-of-range value stays
                    // visible in formatted form and is only flagged, not clamped.
                    this.Text = deger.ToString(OndalikFormat);

                    if (deger > MaxValue)
                    {
                        SayiDegisikDurumu = SayiDegisiklikDurumu.Hatali;
                        privateValueDegerDurumu = SayiDegeriGecerlilikDurumu.EnYüksekDegerdenFazla;
                    }
                    else if (deger < MinValue)
                    {
                        SayiDegisikDurumu = SayiDegisiklikDurumu.Hatali;
                        privateValueDegerDurumu = SayiDegeriGecerlilikDurumu.EnDusukDegerdenAz;
                    }
                    else
                    {
                        // An in-range value is marked valid and shown in the DeğisVar colour to
                        // signal a change.
                        privateValueDegerDurumu = SayiDegeriGecerlilikDurumu.Gecerli;
                        SayiDegisikDurumu = BRIRAVAN.SayiDegisiklikDurumu.DeğisVar;
                    }
                }
                else
                {
                    this.Text = OldValue;
                }

            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (e.Text == "-")
            {
                // The - is only valid at the first position of the textbox
                if (textBox.Text.Contains("-") || textBox.SelectionStart != 0)
                    e.Handled = true;
            }
            else
            {
                // Anything other than digits and the culture separator is dropped, so in en-US a
                // typed ',' is refused while '.' passes. Several separators can still be typed;
                // OnLostFocus then fails to parse them and reverts.
                Regex regex = new Regex("[^0-9" + Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]+"); //regex that matches disallowed text
                e.Handled = regex.IsMatch(e.Text);
            }
        }



        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Don't allow the user to input a space in the TextBox
            TextBox textBox = sender as TextBox;
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }
            // Also don't allow the user to input a minus sign if one already exists or if the cursor is placed anywhere but the first character
            if (e.Key == Key.OemMinus || e.Key == Key.Subtract)
            {
                // When the caret is at the start, a minus is still allowed over an existing '-' if
                // the whole text is selected, since typing then replaces it.
                if ((textBox.SelectionStart != 0) || (textBox.Text.Contains("-") && textBox.SelectedText != textBox.Text))
                    e.Handled = true;
            }
        }

        /// <summary>
        /// A pasted number replaces the whole text, not just the selection, after leading and
        /// trailing whitespace is trimmed. Non-text or unparseable data is refused by cancelling
        /// the paste. No range check happens here; OnLostFocus does it later if the text then
        /// differs from OldValue.
        /// </summary>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                string text = Convert.ToString(e.DataObject.GetData(DataFormats.Text)).Trim();

                decimal deger = new decimal();

                if (StringToDecimal(text, out deger))
                {
                    // The formatted value replaces the text, and the paste itself is cancelled so
                    // it is not inserted as well.
                    SayiDegisikDurumu = SayiDegisiklikDurumu.DeğisVar;
                    this.Text = deger.ToString(OndalikFormat);
                    e.CancelCommand();
                }
                else
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
    }

    /// <summary>
    /// Float counterpart of DecimalTextBox with the same status fields and colours. Its typing
    /// rules differ, '-' cannot be typed, Value does not clamp, and a failed parse is not reverted.
    /// </summary>
    public class FloatTextBox : TextBox
    {
        private SayiDegeriGecerlilikDurumu privateValueDegerDurumu;
        private SayiDegisiklikDurumu privateSayiDegisikDurumu;
        /// <summary>
        /// Both bounds default to NaN. Every comparison with NaN is false, so until a bound is set
        /// OnLostFocus treats each parsed value as in range; the Value setter never consults the
        /// bounds.
        /// </summary>
        public float MaxValue
        {
            get;
            set;
        } = float.NaN;

        public float MinValue
        {
            get;
            set;
        } = float.NaN;

        public string OndalikFormat
        {
            get;
            set;
        } = "N";
        string OldValue = string.Empty;

        public FloatTextBox()
        {
            this.PreviewTextInput += OnPreviewTextInput;
            this.GotFocus += OnGotFocus;
            this.LostFocus += OnLostFocus;
            this.PreviewKeyDown += OnPreviewKeyDown;
            DataObject.AddPastingHandler(this, OnPaste);
        }

        /// <summary>
        /// Parses with float.TryParse under the current culture; on failure Sayi is NaN, which the
        /// Value getter then returns.
        /// </summary>
        private bool StringToFloat(string Str, out float Sayi)
        {
            try
            {
                float deger;
                if (Single.TryParse(Str, out deger))
                {
                    Sayi = deger;
                    return true;
                }
                else
                {
                    Sayi = Single.NaN;
                    return false;
                }
            }
            catch (Exception)
            {
                Sayi = Single.NaN;
                return false;
            }
        }

        public SayiDegeriGecerlilikDurumu ValueDegerDurumu()
        {
            return privateValueDegerDurumu;
        }

        public SayiDegisiklikDurumu SayiDegisikDurumu
        {
            get
            {
                return privateSayiDegisikDurumu;
            }
            set
            {
                privateSayiDegisikDurumu = value;
                switch (value)
                {
                    case SayiDegisiklikDurumu.Normal:
                        this.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                        break;

                    case SayiDegisiklikDurumu.DeğisVar:
                        this.Foreground = new SolidColorBrush(Color.FromArgb(255, 56, 252, 196));
                        break;

                    case SayiDegisiklikDurumu.Hatali:
                        this.Foreground = Brushes.Red;
                        break;

                    default:
                        this.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                        break;
                }
            }
        }

        public float Value
        {
            // Formats without clamping and touches neither status field.
            set
            {
                this.Text = value.ToString(OndalikFormat);
            }
            // Parses Text as shown; empty or unparseable text gives NaN rather than 0.
            get
            {
                this.Text.Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                float ret;

                StringToFloat(this.Text, out ret);

                return ret;
            }
        }

        /// <summary>
        /// Digits, ',', '.' and the culture separator pass the first regex, and anything else,
        /// including '-', is refused. Input holding a separator is allowed only if Text has none
        /// yet, so after formatting to "1,234.50" no separator can be typed until those are
        /// deleted.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex izinsizKarakter = new Regex("[^0-9,." + Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]+"); //regex that matches disallowed text
            Regex rakamDisi = new Regex("[^0-9]+"); //regex that matches any non-digit
            if (izinsizKarakter.IsMatch(e.Text) == false)
            {
                if (rakamDisi.IsMatch(e.Text))
                {
                    if (Text.IndexOf(",") > -1 || Text.IndexOf(".") > -1 || Text.IndexOf(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator) > -1)
                        e.Handled = true;
                    else
                        e.Handled = false;
                }
                else
                {
                    e.Handled = false;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            OldValue = this.Text;

        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (OldValue != Text)
            {
                // Normalise either separator to the culture one before parsing. Text that already
                // holds the culture separator is parsed as it is, so a value shown with group
                // separators, such as "1,234.50", still parses.
                string Dtmp = Text.Contains(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator) ? Text : Text.Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                float deger = new float();
                // In en-US, a typed "3,5" holds no '.', so Dtmp becomes "3.5" and the text is
                // rewritten as "3.50". If parsing fails, the typed text stays and neither status
                // field changes.
                if (StringToFloat(Dtmp, out deger))
                {
                    this.Text = deger.ToString(OndalikFormat);

                    if (deger > MaxValue)
                    {
                        SayiDegisikDurumu = SayiDegisiklikDurumu.Hatali;
                        privateValueDegerDurumu = SayiDegeriGecerlilikDurumu.EnYüksekDegerdenFazla;
                    }
                    else if (deger < MinValue)
                    {
                        SayiDegisikDurumu = SayiDegisiklikDurumu.Hatali;
                        privateValueDegerDurumu = SayiDegeriGecerlilikDurumu.EnDusukDegerdenAz;
                    }
                    else
                    {
                        privateValueDegerDurumu = SayiDegeriGecerlilikDurumu.Gecerli;
                        SayiDegisikDurumu = SayiDegisiklikDurumu.DeğisVar;
                    }
                }
            }
        }

        /// <summary>
        /// Only Space is filtered here; '-' is already refused by OnPreviewTextInput.
        /// </summary>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Don't allow the user to input a space in the TextBox
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// Works like the decimal paste: trimmed text that parses as a float replaces the whole
        /// text, formatted, and anything else cancels the paste. Paste and Value are therefore the
        /// only ways a negative number gets in.
        /// </summary>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                string text = Convert.ToString(e.DataObject.GetData(DataFormats.Text)).Trim();

                float deger = new float();

                if (StringToFloat(text, out deger))
                {
                    // The formatted value replaces the text; the paste itself is cancelled.
                    SayiDegisikDurumu = BRIRAVAN.SayiDegisiklikDurumu.DeğisVar;
                    this.Text = deger.ToString(OndalikFormat);
                    e.CancelCommand();
                }
                else
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
    }
}
