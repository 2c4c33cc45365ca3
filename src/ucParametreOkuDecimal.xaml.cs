/*
 * Shows one device parameter value in a WPF user control. A button click or a direct call reads a
 * single register at Custom_Address through csGenel, converts the raw result according to
 * Custom_ParametreDataType, applies Custom_Scaling and stores it as formatted text in the
 * Custom_OkuText dependency property. Both the text and the decimal setters hand their writes to
 * the UI thread, so a read may finish on any thread. The labels turn white after a successful read
 * and red after a failed one.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BRIRAVAN
{

    public partial class ucParametreOkuDecimal
    {
        #region Özelleştirme

        [Description("Sayının görünüm şekli"), Category("Ek Özellikler")]
        public string Custom_DataFormat { get; set; }

        [Description("Değerin okunacağı adresin büyüklüğü"), Category("Ek Özellikler"), DefaultValue(1)]

        public DataType Custom_ParametreDataType { get; set; }

        /// <summary>
        /// DefaultValue only informs the designer and serializer; the auto-property itself starts
        /// at 0, so no scaling happens until a positive value is assigned.
        /// </summary>
        [Description("Değerin ölçeklendirilmesi"), Category("Ek Özellikler"), DefaultValue(1)]
        public decimal Custom_Scaling { get; set; }

        [Category("Ek Özellikler")]
        public string Custom_Index { get; set; }

        /// <summary>
        /// Read once on load to fill the parameter-name label.
        /// </summary>
        private string Custom_ParametreIndex => Custom_Index;

        [Description("Değerin okunacağı adresi"), Category("Ek Özellikler")]
        public int Custom_Address { get; set; }

        [Description("En büyük yazılacak değer"), Category("Ek Özellikler")]
        public decimal Custom_MaxValue { get; set; }

        [Description("En küçük yazılacak değer"), Category("Ek Özellikler")]
        public decimal Custom_MinValue { get; set; }


        public static DependencyProperty Custom_SembolFontSizeProperty = DependencyProperty.Register(
            nameof(Custom_SembolFontSize), typeof(int), typeof(ucParametreOkuDecimal),
            new FrameworkPropertyMetadata(12));

        [Category("Ek Özellikler"), DefaultValue(12)]
        public int Custom_SembolFontSize
        {
            get => (int)GetValue(Custom_SembolFontSizeProperty);
            set => SetValue(Custom_SembolFontSizeProperty, value);
        }


        public static DependencyProperty Custom_AciklamaProperty = DependencyProperty.Register(
            nameof(Custom_Aciklama), typeof(string), typeof(ucParametreOkuDecimal),
            new FrameworkPropertyMetadata("Aciklama"));

        [Category("Ek Özellikler"), DefaultValue("Aciklama")]
        public string Custom_Aciklama
        {
            get => (string)GetValue(Custom_AciklamaProperty);
            set => SetValue(Custom_AciklamaProperty, value);
        }


        public static DependencyProperty Custom_SembolProperty = DependencyProperty.Register(
            nameof(Custom_Sembol), typeof(string), typeof(ucParametreOkuDecimal),
            new FrameworkPropertyMetadata("Sembol"));

        [Category("Ek Özellikler"), DefaultValue("Sembol")]
        public string Custom_Sembol
        {
            get => (string)GetValue(Custom_SembolProperty);
            set => SetValue(Custom_SembolProperty, value);
        }

        private static readonly DependencyProperty Custom_OkuTextProperty =
            DependencyProperty.Register(nameof(Custom_OkuText), typeof(string), typeof(ucParametreOkuDecimal),
                new FrameworkPropertyMetadata("0"));

        [Category("Ek Özellikler"), DefaultValue("0")]
        public string Custom_OkuText
        {
            get => (string)GetValue(Custom_OkuTextProperty);
            set
            {
                // Input that does not parse as a decimal is ignored and the previous text stays.
                // On this path the value is divided by the scaling, so "250" with scaling 10 is
                // shown as 25 when no format is set.
                if (decimal.TryParse(value, out decimal sayi))
                {
                    if (Custom_Scaling > 0)
                    {
                        sayi = sayi / Custom_Scaling;
                    }

                    // Invoke blocks until the UI thread has stored the text, because a dependency
                    // property can only be set on the thread that owns the control.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SetValue(Custom_OkuTextProperty, sayi.ToString(Custom_DataFormat));

                    });
                }
            }
        }

        public decimal Custom_OkuDecimal
        {
            get
            {
                // Returns the displayed text parsed as it is, without undoing any scaling; text
                // that does not parse gives 0.
                if (!decimal.TryParse((string)GetValue(Custom_OkuTextProperty), out decimal sayi))
                {
                    return 0;
                }
                else
                {
                    return sayi;
                }
            }
            set
            {
                // This path multiplies by the scaling, so with scaling 10, assigning 25 stores
                // "250".
                if (Custom_Scaling > 0)
                {
                    value = value * Custom_Scaling;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                   
                    SetValue(Custom_OkuTextProperty, value.ToString(Custom_DataFormat));

                });
            }
        }

        public async Task<bool> Custom_CihazDegeriOkuAsync()
        {
            OperationResult sonuc = await csGenel.ReadSingleRegisterAsync(Custom_Address, Custom_ParametreDataType);

            if (sonuc.Success)
            {
                // The raw value is narrowed to the register's width and signedness before it
                // becomes a decimal, and Convert throws OverflowException if a numeric value is
                // outside that range. Types not listed here leave the previous value in place but
                // still count as a success.
                switch (Custom_ParametreDataType)
                {
                    case DataType.Short:
                        Custom_OkuDecimal = Convert.ToInt16(sonuc.Value);
                        break;
                    case DataType.Word:
                        Custom_OkuDecimal = Convert.ToUInt16(sonuc.Value);
                        break;
                    case DataType.Long:
                        Custom_OkuDecimal = Convert.ToInt32(sonuc.Value);
                        break;
                    case DataType.DWord:
                        Custom_OkuDecimal = Convert.ToUInt32(sonuc.Value);
                        break;
                    default:
                        break;
                }

                UpdateUI(Colors.White);
                return true;
            }
            else
            {
                UpdateUI(Colors.Red);
                return false;
            }
        }

        private void UpdateUI(Color color)
        {
            // Freezing makes the brush immutable, so the UI thread can use it inside Invoke even
            // when this method runs off the UI thread.
            SolidColorBrush newColor = new SolidColorBrush(color); 
            newColor.Freeze();

            // The four labels are recoloured together, so the name, value and symbol always share
            // the status colour.
            var uiElements = new System.Collections.Generic.List<Control> {Label_ParemetreAdi, Label_ParemetreAdi_2, LabelOkunanDeger, Label_Sembol };
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (var uiElement in uiElements)
                {
                    if (uiElement.Foreground != newColor)
                    {
                        uiElement.Foreground = newColor;
                    }
                }
            }); // UI thread'ine yayın yapar

        }

        #endregion

        public ucParametreOkuDecimal()
        {
            InitializeComponent();
        }

        private void UC_Loaded(object sender, RoutedEventArgs e)
        {
            // Custom_Index is applied only at load; later changes to it do not update the label.
            Label_ParemetreAdi.Content = Custom_ParametreIndex;
        }

        private async void BtnOku_OnClick(object sender, RoutedEventArgs e)
        {

            // The returned success flag is discarded here; a failure already shows as the red
            // colour.
            await Custom_CihazDegeriOkuAsync();
        }
    }
}
