/*
 * A WPF user control that reads one device register into a numeric text box and writes the entered
 * value back. Reads go through csGenel.ReadSingleRegisterAsync, convert the raw value by
 * Custom_ParametreDataType, multiply it by Custom_Scaling and store the formatted result in the
 * Custom_Text dependency property. Writes check the value against Custom_MinValue and
 * Custom_MaxValue, divide it by Custom_Scaling back to an integer and call
 * csGenel.WriteSingleRegisterAsync at Custom_Address. A successful write resets the text box's
 * change state and raises Custom_CihazaDegerleriYazTetik. Limits and format reach the text box
 * only in UC_Loaded, so they must be set before the control loads.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace BRIRAVAN
{
    public partial class ucParametreOkuYazEncoder : UserControl
    {
        /// <summary>
        /// Registered under the name Custom_ParametreIndex. Its value is copied into the parameter
        /// name label when the control loads.
        /// </summary>
        public static readonly DependencyProperty CustomParametreIndexProperty =
            DependencyProperty.Register("Custom_ParametreIndex", typeof(string), typeof(ucParametreOkuYazEncoder), new PropertyMetadata("Default Value"));
        
        public static readonly DependencyProperty Custom_AciklamaProperty = 
          DependencyProperty.Register("Custom_Aciklama", typeof(string), 
            typeof(ucParametreOkuYazEncoder), new FrameworkPropertyMetadata("Aciklama"));

        public static readonly DependencyProperty Custom_SembolFontSizeProperty = 
          DependencyProperty.Register("Custom_SembolFontSize", typeof(int), 
            typeof(ucParametreOkuYazEncoder), new FrameworkPropertyMetadata(12));

        /// <summary>
        /// Holds the displayed value as text. Custom_Decimal parses it, so it must stay a number
        /// that decimal.Parse accepts in the current culture.
        /// </summary>
        public static DependencyProperty Custom_TextProperty = DependencyProperty.Register("Custom_Text", typeof(string), 
          typeof(ucParametreOkuYazEncoder), new FrameworkPropertyMetadata("0"));


        /// <summary>
        /// Raised only after a successful device write from either Custom_CihazaDegeriYazAsync
        /// overload.
        /// </summary>
        public event EventHandler Custom_CihazaDegerleriYazTetik;
        public ucParametreOkuYazEncoder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies limits, number format and label text into the child controls on each Loaded
        /// event. Values set on these properties afterwards do not reach the text box until the
        /// control loads again.
        /// </summary>
        private void UC_Loaded(object sender, RoutedEventArgs e)
        {
            DecimalTextBoxYazicakDeger.MinValue = Custom_MinValue;
            DecimalTextBoxYazicakDeger.MaxValue = Custom_MaxValue;
            DecimalTextBoxYazicakDeger.OndalikFormat = Custom_DataFormat;

            Label_ParemetreAdi.Content = Custom_ParametreIndex;
        }


        [Description("Sayının görünüm şekli")]
        [Category("Ek Özellikler")]
        public string Custom_DataFormat
        {
            get; set;
        }

        /// <summary>
        /// Factor between raw register values and displayed values: reads multiply by it and writes
        /// divide by it. With 10, a raw 25 shows as 250, and 250 writes back as 25. At zero, writes
        /// throw DivideByZeroException.
        /// </summary>
        [Description("Değerin ölçeklendirilmesi")]
        [Category("Ek Özellikler")]
        public decimal Custom_Scaling
        {
            get; set;
        }

        public string Custom_ParametreIndex
        {
            get
            {
                return (string)GetValue(ucParametreOkuYazEncoder.CustomParametreIndexProperty);
            }
            set
            {
                SetValue(ucParametreOkuYazEncoder.CustomParametreIndexProperty, value);
            }
        }

        [Category("Ek Özellikler")]
        public string Custom_Index
        {
            get; set;
        }


        [Description("Değerin okunacağı adresi")]
        [Category("Ek Özellikler")]
        public int Custom_Address
        {
            get;
            set;
        }

        [Description("Değerin okunacağı adresin büyüklüğü")]
        [Category("Ek Özellikler")]
        public DataType Custom_ParametreDataType
        {
            get; set;
        }

        /// <summary>
        /// Compared against the entered value before writing, and copied to the text box's MaxValue
        /// in UC_Loaded.
        /// </summary>
        [Description("En büyük yazılacak değer")]
        [Category("Ek Özellikler")]
        public decimal Custom_MaxValue
        {
            get; set;
        }
        [Description("En küçük yazılacak değer")]
        [Category("Ek Özellikler")]
        public decimal Custom_MinValue
        {
            get; set;
        }

        /// <summary>
        /// Custom_Aciklama
        /// </summary>
        [Category("Ek Özellikler")]
        [DefaultValue("Aciklama")]
        public string Custom_Aciklama
        {
            get
            {
                return (string)GetValue(Custom_AciklamaProperty);
            }

            set
            {
                SetValue(Custom_AciklamaProperty, value);
            }
        }

        /// <summary>
        /// Custom_SembolFontSize
        /// </summary>
        [Category("Ek Özellikler")]
        [DefaultValue(12)]
        public int Custom_SembolFontSize
        {
            get
            {
                return (int)GetValue(Custom_SembolFontSizeProperty);
            }

            set
            {
                SetValue(Custom_SembolFontSizeProperty, value);
            }
        }
        
        /// <summary>
        /// Custom_Text
        /// </summary>
        [Category("Ek Özellikler")]
        [DefaultValue("0")]
        public string Custom_Text
        {
            get
            {
                return (string)GetValue(Custom_TextProperty);
            }

            set
            {
                // Dispatcher.Invoke runs SetValue on the UI thread and blocks the caller until it
                // finishes, so the value can be set from a background thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SetValue(Custom_TextProperty, value);
                });
            }
        }

        /// <summary>
        /// The getter and setter are not inverses. The setter multiplies by Custom_Scaling before
        /// storing, while the getter parses the stored, already scaled text, so setting 25 with
        /// scaling 10 then reading gives 250. The getter throws FormatException if Custom_Text is
        /// not a number.
        /// </summary>
        public decimal Custom_Decimal
        {
            get
            {
                return Decimal.Parse(Custom_Text);
            }
            set
            {
                decimal DonusturulecekDeger = 0;
                if (Custom_Scaling > 0)
                {
                    DonusturulecekDeger = value * Custom_Scaling;
                }

                // A null Custom_DataFormat uses the general format, so 250 becomes "250"; with
                // "0.00" it becomes "250.00".
                Custom_Text = DonusturulecekDeger.ToString(Custom_DataFormat);
            }
        }


        /// <summary>
        /// Exposes the text box's own range check, so callers can validate before calling
        /// Custom_CihazaDegeriYazAsync.
        /// </summary>
        public SayiDegeriGecerlilikDurumu Custom_YazinSayiDegeriGecerlimi()
        {
            return DecimalTextBoxYazicakDeger.ValueDegerDurumu();
        }

        public int Custom_CihazaYazilacakDeger()
        {
			// Reads Custom_Text, not the text box, and undoes the scaling. Convert.ToInt32 rounds
			// half to even (2.5 gives 2, 3.5 gives 4) and throws OverflowException outside the int
			// range.
			return Convert.ToInt32(this.Custom_Decimal / Custom_Scaling);
        }

        /// <summary>
        /// Same conversion as the parameterless overload, but for a value the caller supplies: 250
        /// with scaling 10 gives 25.
        /// </summary>
        public int Custom_CihazaYazilacakDeger(decimal YazilacakDeger)
        {
            return Convert.ToInt32(YazilacakDeger / Custom_Scaling);
        }


        /// <summary>
        /// Writes the current value only if the text box reports it in range. Out-of-range values
        /// show a message, focus the text box and return false without touching the device. A
        /// failed write returns false silently, and any exception, including overflow in the
        /// conversion, is shown in full and also returns false.
        /// </summary>
        public async Task<bool> Custom_CihazaDegeriYazAsync()
        {

            bool Sonuc = false;

            try
            {
                // Any state other than the three handled ones leaves Sonuc false and writes
                // nothing.
                switch (DecimalTextBoxYazicakDeger.ValueDegerDurumu())
                {
                    case SayiDegeriGecerlilikDurumu.Gecerli:
						var writeResult = await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, Custom_CihazaYazilacakDeger());
                        Sonuc = writeResult.Success;
                        // Only a successful write marks the box unchanged and raises the event,
                        // with null EventArgs, so handlers must not read e.
                        if (Sonuc)
                        {
                            DecimalTextBoxYazicakDeger.SayiDegisikDurumu = SayiDegisiklikDurumu.Normal;
                            Custom_CihazaDegerleriYazTetik?.Invoke(this, null);
                        }
                        break;

                    case SayiDegeriGecerlilikDurumu.EnYüksekDegerdenFazla:
                        Sonuc = false;
                        MessageBox.Show("Girilen değer " + Custom_MaxValue.ToString() + " sayısından fazla olduğundan işlem gerçekleştirilemedi.");
                        DecimalTextBoxYazicakDeger.Focus();
                        return Sonuc;

                    case SayiDegeriGecerlilikDurumu.EnDusukDegerdenAz:
                        Sonuc = false;
                        MessageBox.Show("Girilen değer " + Custom_MinValue.ToString() + " sayısından az olduğundan işlem gerçekleştirilemedi.");
                        DecimalTextBoxYazicakDeger.Focus();
                        return Sonuc;
                }
            }
            catch (Exception ex)
            {
                Sonuc = false;
                MessageBox.Show(ex.ToString(), Application.Current.Resources["String_Hata"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return Sonuc;
        }

        /// <summary>
        /// Writes a value the caller supplies instead of the text box contents, but still resets
        /// the text box's change state on success. Range and failure handling match the
        /// parameterless overload, except that exceptions appear in a plain message box.
        /// </summary>
        public async Task<bool> Custom_CihazaDegeriYazAsync(decimal YazilacakDeger)
        {
            bool Sonuc = false;

            try
            {
                // The check uses YazilacakDeger against the configured limits.
                switch (YazilacakDeger > Custom_MaxValue ? SayiDegeriGecerlilikDurumu.EnYüksekDegerdenFazla : YazilacakDeger < Custom_MinValue ? SayiDegeriGecerlilikDurumu.EnDusukDegerdenAz : SayiDegeriGecerlilikDurumu.Gecerli)
                {
                    case SayiDegeriGecerlilikDurumu.Gecerli:
						var writeResult = await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, Custom_CihazaYazilacakDeger(YazilacakDeger));
                        if (!writeResult.Success)
                        {
                            return Sonuc;
                        }
                        else
                        {
                            Sonuc = true;
                            DecimalTextBoxYazicakDeger.SayiDegisikDurumu = SayiDegisiklikDurumu.Normal;
                            Custom_CihazaDegerleriYazTetik?.Invoke(this, null);
                        }
                        break;

                    case SayiDegeriGecerlilikDurumu.EnYüksekDegerdenFazla:
                        Sonuc = false;
                        MessageBox.Show("Girilen değer " + Custom_MaxValue.ToString() + " sayısından fazla olduğundan işlem gerçekleştirilemedi.");
                        DecimalTextBoxYazicakDeger.Focus();
                        return Sonuc;

                    case SayiDegeriGecerlilikDurumu.EnDusukDegerdenAz:
                        Sonuc = false;
                        MessageBox.Show("Girilen değer " + Custom_MinValue.ToString() + " sayısından az olduğundan işlem gerçekleştirilemedi.");
                        DecimalTextBoxYazicakDeger.Focus();
                        return Sonuc;
                }
            }
            catch (Exception ex)
            {
                Sonuc = false;
                MessageBox.Show("hata: " + ex.ToString());
            }

            return Sonuc;
        }

        /// <summary>
        /// Writes the typed integer unscaled as Long to a fixed address, ignoring Custom_Address,
        /// Custom_Scaling and the limits. The write result is not checked.
        /// </summary>
        private async void BtnYazStart_OnClick(object sender, RoutedEventArgs e)
        {
            // The text must be a plain integer. Decimals or empty text are reported and nothing is
            // written.
            if (!int.TryParse(DecimalTextBoxYazicakDeger.Text, out int deger))
            {
                MessageBox.Show(DecimalTextBoxYazicakDeger.Text, Application.Current.Resources["String_Hata"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            await csGenel.WriteSingleRegisterAsync(40114, DataType.Long, deger);
        }

        /// <summary>
        /// Reads the register at Custom_Address and stores it through Custom_Decimal, so the shown
        /// text is the raw value times Custom_Scaling. Returns false on a failed read or on a data
        /// type outside the four handled ones, leaving the text unchanged in both cases.
        /// </summary>
        public async Task<bool> Custom_CihazDegeriOkuAsync()
        {
            OperationResult result = await csGenel.ReadSingleRegisterAsync(Custom_Address, Custom_ParametreDataType);
            if (!result.Success)
            {
                return false;
            }

            switch (Custom_ParametreDataType)
            {
                case DataType.Short:
                    // Each Convert call narrows result.Value to the register's type. A value
                    // outside that type's range throws OverflowException, which this method does
                    // not catch.
                    Custom_Decimal = Convert.ToInt16(result.Value);
                    break;
                case DataType.Word:
                    Custom_Decimal = Convert.ToUInt16(result.Value);
                    break;
                case DataType.Long:
                    Custom_Decimal = Convert.ToInt32(result.Value);
                    break;
                case DataType.DWord:
                    Custom_Decimal = Convert.ToUInt32(result.Value);
                    break;
                default:
                    return false;
            }
            return true;
        }

        private async void BtnYazStop_OnClick(object sender, RoutedEventArgs e)
        {
            // Writes the constant 1 as a Word to a fixed address, independent of Custom_Address.
            // The result is not checked.
            await csGenel.WriteSingleRegisterAsync(40116, DataType.Word, 1);
        }

        private void BtnYaz_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
