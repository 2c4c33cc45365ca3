/*
 * Reads and writes one device register shown as a scaled decimal. A read converts the raw value by
 * Custom_ParametreDataType, multiplies it by Custom_Scaling and formats it with Custom_DataFormat
 * into Custom_Text. A write parses Custom_Decimal from Custom_Text, divides by Custom_Scaling,
 * rounds to an int and sends it with csGenel.WriteSingleRegisterAsync. On load, the limits and
 * format are copied into DecimalTextBoxYazicakDeger, whose own check gates the text-based write,
 * while the overload taking a value checks it against Custom_MinValue and Custom_MaxValue itself.
 * Each successful write resets the box's change state and raises Custom_CihazaDegerleriYazTetik.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace BRIRAVAN
{
    public partial class ucParametreOkuYazDecimal : UserControl
    {
        #region DependencyProperty

        public  static DependencyProperty Custom_AciklamaProperty = DependencyProperty.Register("Custom_Aciklama", typeof(string), typeof(ucParametreOkuYazDecimal), new FrameworkPropertyMetadata("Aciklama"));

        public static DependencyProperty Custom_SembolFontSizeProperty = DependencyProperty.Register("Custom_SembolFontSize", typeof(int), typeof(ucParametreOkuYazDecimal), new FrameworkPropertyMetadata(12));
        public static DependencyProperty Custom_SembolProperty = DependencyProperty.Register("Custom_Sembol", typeof(string), typeof(ucParametreOkuYazDecimal), new FrameworkPropertyMetadata("Sembol"));
        public static DependencyProperty Custom_TextProperty = DependencyProperty.Register("Custom_Text", typeof(string), typeof(ucParametreOkuYazDecimal), new FrameworkPropertyMetadata("0"));

        #endregion
        /// <summary>
        /// Raised after every successful write, from either overload, with this control as sender
        /// and null event args.
        /// </summary>
        public event EventHandler Custom_CihazaDegerleriYazTetik;

        public ucParametreOkuYazDecimal()
        {
            InitializeComponent();
            // Wires the load handler in code, so the text box gets its limits once the control is
            // loaded.
            this.Loaded += UC_Loaded;
        }

        #region Cihaz Property
        private void UC_Loaded(object sender, RoutedEventArgs e)
        {
            // These are copied once, so changing Custom_MinValue, Custom_MaxValue or
            // Custom_DataFormat afterwards does not reach the text box. The value overload of the
            // write reads the properties directly instead.
            DecimalTextBoxYazicakDeger.MinValue = Custom_MinValue;
            DecimalTextBoxYazicakDeger.MaxValue = Custom_MaxValue;
            DecimalTextBoxYazicakDeger.OndalikFormat =Custom_DataFormat;

            Label_ParemetreAdi.Content = Custom_ParametreIndex;
        }
        [Description("Sayının görünüm şekli")]
        [Category("Ek Özellikler")]
        public string Custom_DataFormat { get; set; }
        [Description("Değerin ölçeklendirilmesi")]
        [Category("Ek Özellikler")]
        public decimal Custom_Scaling { get; set; }
        [Category("Ek Özellikler")]
        public string Custom_Index { get; set; }
        private string Custom_ParametreIndex { get { return Custom_Index; } }
        [Description("Değerin okunacağı adresi")]
        [Category("Ek Özellikler")]
        public int Custom_Address { get; set; }
        [Description("Değerin okunacağı adresin büyüklüğü")]
        [Category("Ek Özellikler")]
        public DataType Custom_ParametreDataType { get; set; }
        [Description("En büyük yazılacak değer")]
        [Category("Ek Özellikler")]
        public decimal Custom_MaxValue { get; set; }
        [Description("En küçük yazılacak değer")]
        [Category("Ek Özellikler")]
        public decimal Custom_MinValue { get; set; }
        
        #region Ek Özellikler
        [Category("Ek Özellikler")]
        [DefaultValue("Aciklama")]
        public string Custom_Aciklama
        {
            get { return (string)GetValue(Custom_AciklamaProperty); }
            set { SetValue(Custom_AciklamaProperty, value); }
        }
        [Category("Ek Özellikler")]
        [DefaultValue(12)]
        public int Custom_SembolFontSize
        {
            get { return (int)GetValue(Custom_SembolFontSizeProperty); }
            set { SetValue(Custom_SembolFontSizeProperty, value); }
        }
        [Category("Ek Özellikler")]
        [DefaultValue("Sembol")]
        public string Custom_Sembol { get { return (string)GetValue(Custom_SembolProperty); } set { SetValue(Custom_SembolProperty, value); } }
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
                // Invoke runs synchronously on the application's dispatcher, so the property can
                // be set from a thread other than the UI one.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    SetValue(Custom_TextProperty, value);
                }));
            }
        }

        /// <summary>
        /// Textbox Text kısmının decimal değerini alır
        /// </summary>
        public decimal Custom_Decimal
        {
            // Parses with the current culture; text that is not a number throws FormatException.
            get => decimal.Parse(Custom_Text);
            set
            {
                // With Custom_Scaling zero or negative, the shown value stays 0 whatever was read.
                decimal buyume = 0;

                if (Custom_Scaling > 0)
                {
                    // Example: a raw value of 235 with Custom_Scaling 0.1 gives 23.5, and format
                    // "0.0" shows "23.5".
                    buyume = value * Custom_Scaling;
                }

                
                Custom_Text = buyume.ToString(Custom_DataFormat);
            }
        }
        #endregion
        /// <summary>
        /// Yazılacak cihaz değerinin geçerli olup olmadığını sorgular.
        /// </summary>
        /// <returns>
        /// yazılacak değer aralığı geçerli ise geçerlililkDurumu.Gecerli; geçersiz ise  geçerlililkDurumu.SayiGecersiz  
        /// </returns>
        public SayiDegeriGecerlilikDurumu Custom_YazinSayiDegeriGecerlimi() => DecimalTextBoxYazicakDeger.ValueDegerDurumu();
        /// <summary>
        /// Yazıdaki değeri cihaz için uygun değere çevirir
        /// </summary>
        /// <returns></returns>
        public int Custom_CihazaYazilacakDeger() => Convert.ToInt32(this.Custom_Decimal / Custom_Scaling);
        /// <summary>
        /// Yazılacak olan sayıyı cihaz için uygun değere çevirir.
        /// </summary>
        /// <param name="YazilacakDeger">Cihaz için uygun değere çevrilecek veri</param>
        /// <returns>Cihaz için uygun değere çevrilerek döndürülür </returns>
        public int Custom_CihazaYazilacakDeger(decimal YazilacakDeger) => (Convert.ToInt32(YazilacakDeger / Custom_Scaling));
        #endregion

        #region Methods From EasyModbus
        /// <summary>
        /// Sayı geçererli ise cihaza sayıyı yazar geçerli değil ise uyarı mesaj gösterir.
        /// </summary>
        /// <returns>işlem sonucu doğru ise True yanlış ise false</returns>
        public async Task<bool> Custom_CihazaDegeriYazAsync()
        {
            var Basarili = false;
            try
            {
                // Validity comes from the text box's own check, while the value sent comes from
                // Custom_Text through Custom_Decimal and Custom_CihazaYazilacakDeger.
                switch (DecimalTextBoxYazicakDeger.ValueDegerDurumu())
                {
                    case SayiDegeriGecerlilikDurumu.Gecerli:

                        // The value sent is Custom_Decimal / Custom_Scaling, rounded by
                        // Convert.ToInt32 to the nearest int with halves to even, so "23.5" with
                        // scaling 0.1 sends 235. A scaling of 0 throws DivideByZeroException and a
                        // result beyond the int range throws OverflowException; both are caught
                        // below.
                        Basarili = (await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, Custom_CihazaYazilacakDeger())).Success;

                        // On a failed device write the box turns red and an error box is shown
                        // before returning false.
                        if (Basarili)
                        {
                            // Clears the box's changed state only after the device accepted the
                            // value.
                            DecimalTextBoxYazicakDeger.SayiDegisikDurumu = SayiDegisiklikDurumu.Normal;
                            Custom_CihazaDegerleriYazTetik?.Invoke(this, null);
                        }
                        else { DecimalTextBoxYazicakDeger.Foreground = Brushes.Red; MessageBox.Show("Write operation failed.", "Error",MessageBoxButton.OK ,MessageBoxImage.Error); return Basarili; }
                            
                        break;
                    // Out-of-range cases show the limit that was crossed, move focus back to the
                    // box and return without writing. Any other validity state falls out of the
                    // switch and returns false with no message.
                    case SayiDegeriGecerlilikDurumu.EnYüksekDegerdenFazla:
                        Basarili = false;
                        MessageBox.Show("Girilen değer " + Custom_MaxValue.ToString() + " sayısından fazla olduğundan işlem gerçekleştirilemedi.");
                        DecimalTextBoxYazicakDeger.Focus();
                        return Basarili;
                    case SayiDegeriGecerlilikDurumu.EnDusukDegerdenAz:
                        Basarili = false;
                        MessageBox.Show("Girilen değer " + Custom_MinValue.ToString() + " sayısından az olduğundan işlem gerçekleştirilemedi.");
                        DecimalTextBoxYazicakDeger.Focus();
                        return Basarili;
                }
            }
            catch (Exception ex)
            {
                Basarili = false;
                // Any exception from the check, the conversion or the write is shown in full under
                // the String_Hata resource title, and the method returns false.
                MessageBox.Show(ex.ToString(), Application.Current.Resources["String_Hata"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                
            }

            return Basarili;
        }

        /// <summary>
        /// YazilacakDeger geçerli ise cihaza yazar geçerli değil ise uyarı mesaj gösterir.
        /// </summary>
        /// <param name="YazilacakDeger">Cihaza yazılacak olan değer</param>
        /// <returns>işlem sonucu doğru ise True yanlış ise false</returns>
        public async Task<bool> Custom_CihazaDegeriYazAsync(decimal YazilacakDeger)
        {
            var Basarili = false;
            try
            {
                // Validates YazilacakDeger itself against the limits, not the text box.
                switch (YazilacakDeger > Custom_MaxValue ? SayiDegeriGecerlilikDurumu.EnYüksekDegerdenFazla : YazilacakDeger < Custom_MinValue ? SayiDegeriGecerlilikDurumu.EnDusukDegerdenAz : SayiDegeriGecerlilikDurumu.Gecerli)
                {
                    // Limits are inclusive: with Custom_MaxValue 100, a value of 100 is written
                    // and 100.01 is refused.
                    case SayiDegeriGecerlilikDurumu.Gecerli:
                        Basarili = (await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, Custom_CihazaYazilacakDeger(YazilacakDeger))).Success;
                       
                        // Unlike the text-based write, a failed device write here returns false
                        // with no message or colour change.
                        if (!Basarili) return Basarili;
                        // The text box state is reset even though the written value came from the
                        // argument, not from the box.
                        DecimalTextBoxYazicakDeger.SayiDegisikDurumu = SayiDegisiklikDurumu.Normal;
                        Custom_CihazaDegerleriYazTetik?.Invoke(this, null);
                        break;
                    case SayiDegeriGecerlilikDurumu.EnYüksekDegerdenFazla:
                        Basarili = false;
                        MessageBox.Show("Girilen değer " + Custom_MaxValue.ToString() + " sayısından fazla olduğundan işlem gerçekleştirilemedi.");
                        // Focus still goes to the text box although the refused value was passed
                        // in.
                        DecimalTextBoxYazicakDeger.Focus();
                        return Basarili;
                    case SayiDegeriGecerlilikDurumu.EnDusukDegerdenAz:
                        Basarili = false;
                        MessageBox.Show("Girilen değer " + Custom_MinValue.ToString() + " sayısından az olduğundan işlem gerçekleştirilemedi.");
                        DecimalTextBoxYazicakDeger.Focus();
                        return Basarili;
                }
            }
            catch (Exception ex)
            {
                Basarili = false;
                MessageBox.Show(ex.ToString(), Application.Current.Resources["String_Hata"].ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                
            }

            return Basarili;
        }
        #endregion
        /// <summary>
        /// BtnYaz_OnClick
        /// Değeri cihaza yazar.
        /// </summary>
        private async void BtnYaz_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The 400 ms pause runs before the longer timeout is applied.
                await Task.Delay(400);
                // ConnectTimeout lives on csGenel.Modbus, so the 2000 ms value applies to any
                // other call through it until the finally block runs.
                csGenel.Modbus.ConnectTimeout = 2000;
                await Custom_CihazaDegeriYazAsync();
                // Keeps the 2000 ms timeout for four more seconds after the write returns.
                await Task.Delay(4000);
            }
            finally
            {
                // Sets 200 ms even if the write throws; this is a fixed value, not whatever
                // timeout was in place before the click.
                csGenel.Modbus.ConnectTimeout = 200;
            }
        }
        #region Methods From EasyModbus
        /// <summary>
        /// Cihazdan değer okunur ve ölçeklendirilerek gösterilir
        /// </summary>
        /// <returns>işlem sonucu doğru ise True yanlış ise false</returns>
        public async Task<bool> Custom_CihazDegeriOkuAsync()
        {
            var result = await csGenel.ReadSingleRegisterAsync(Custom_Address, Custom_ParametreDataType);

            if (result.Success)
            {
                // Safely convert the value to int based on the DataType

                switch (Custom_ParametreDataType)
                {
                    // The raw value keeps the register's signedness before scaling, so a Short of
                    // -10 with scaling 0.1 becomes -1. Any DataType not listed leaves the text
                    // unchanged while the read still reports success.
                    case DataType.Short: Custom_Decimal = Convert.ToInt16(result.Value); break;
                    case DataType.Word: Custom_Decimal = Convert.ToUInt16(result.Value); break;
                    case DataType.Long: Custom_Decimal = Convert.ToInt32(result.Value); break;
                    case DataType.DWord: Custom_Decimal = Convert.ToUInt32(result.Value); break;
                }

                UpdateUI(Colors.White);
                return true;
            }

            UpdateUI(Colors.Red);
            return false;
        }

        /// <summary>
        /// Recolours the text box, both name labels and the symbol label: white after a good read,
        /// red after a failed one.
        /// </summary>
        private void UpdateUI( Color color)
        {
            SolidColorBrush NewColor = new SolidColorBrush(color);
            var uiElements = new List<Control> 
            { 
                this.DecimalTextBoxYazicakDeger, 
                this.Label_ParemetreAdi, 
                this.Label_ParametreAdi_2,
                this.Label_Sembol
            };

            // Runs on the text box's dispatcher and blocks until all four controls are updated.
            DecimalTextBoxYazicakDeger.Dispatcher.Invoke(() =>
            {
                foreach (var element in uiElements)
                {
                    if (element.Foreground != NewColor)
                    {
                        element.Foreground = NewColor;
                    }
                }
            });
        }
        #endregion
        /// <summary>
        /// BtnOku_OnClick 
        /// Cihazdan değeri okur ve gösterir.
        /// </summary>
        private async void BtnOku_OnClick(object sender, RoutedEventArgs e)
        {
            // The returned bool is ignored; the colours show the outcome.
            await Custom_CihazDegeriOkuAsync();
        }
    }
}
