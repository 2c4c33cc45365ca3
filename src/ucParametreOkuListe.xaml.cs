/*
 * Shows a device register as a text picked from a list. When the control loads, Custom_Liste is
 * split into lines, and each read from csGenel.ReadSingleRegisterAsync becomes an index into those
 * lines. Custom_CihazDegeriOkuAsync converts the raw value by Custom_ParametreDataType and stores
 * it through Custom_OkuInt. That setter calls TextRefresh, which copies the matching line into
 * Custom_OkuText. An index set before loading is kept and shown once UC_Loaded splits the list and
 * refreshes, and each read paints the labels white on success or red on failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BRIRAVAN

{

    public partial class ucParametreOkuListe : UserControl
    {
        #region Propertys

        /// <summary>
        /// Lines of Custom_Liste, filled only in UC_Loaded; until then it is null, so TextRefresh
        /// does nothing.
        /// </summary>
        private  string[] CustomListe;

        [Category("Ek Özellikler")]
        public string Custom_Liste { get; set; } = "";

        /// <summary>
        /// Last index from the device; -1 or any value outside the list leaves the shown text as it
        /// was.
        /// </summary>
        private int CustomOkuInt;

        #endregion

        #region DependencyProperty

        public static  DependencyProperty Custom_AciklamaProperty =
            DependencyProperty.Register("Custom_Aciklama", typeof(string), typeof(ucParametreOkuListe), new FrameworkPropertyMetadata("Aciklama"));
        public static DependencyProperty Custom_SembolFontSizeProperty =
            DependencyProperty.Register("Custom_SembolFontSize", typeof(int), typeof(ucParametreOkuListe), new FrameworkPropertyMetadata(12));
        public static DependencyProperty Custom_SembolProperty =
            DependencyProperty.Register("Custom_Sembol", typeof(string), typeof(ucParametreOkuListe), new FrameworkPropertyMetadata("Sembol"));
        private static readonly  DependencyProperty Custom_OkuTextProperty =
            DependencyProperty.Register("Custom_OkuText", typeof(string), typeof(ucParametreOkuListe), new FrameworkPropertyMetadata("0"));

        #endregion

        public ucParametreOkuListe()
        {
            InitializeComponent();
        }
        #region Cihaz Property
        private void UC_Loaded(object sender, RoutedEventArgs e)
        {
            // Example: "Kapalı\nAçık" gives two entries, so a read of 1 shows "Açık"; an empty
            // Custom_Liste gives one empty entry.
            CustomListe = Custom_Liste.Split('\n');

            // Shows any index that was set before the list existed.
            TextRefresh();

            // Custom_Index is read once here, so later changes to it do not reach the label.
            Label_ParemetreAdi.Content = Custom_ParametreIndex;
        }
        [Category("Ek Özellikler")]
        public string Custom_Index { get; set; }
        private string Custom_ParametreIndex { get { return Custom_Index; } }

        [Category("Ek Özellikler")]

        public int Custom_Address { get; set; }
        [Description("Değerin okunacağı adresin büyüklüğü")]
        [Category("Ek Özellikler")]
        [DefaultValue(1)]
        public DataType Custom_ParametreDataType { get; set; }
        [Description("Değerin ölçeklendirilmesi")]
        [Category("Ek Özellikler")]
        [DefaultValue(1)]
        public decimal Custom_Scaling { get; set; }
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
        public string Custom_OkuText
        {
            get
            {
                return (string)GetValue(Custom_OkuTextProperty);
            }
            set
            {
                // The label's dispatcher runs the set synchronously, so the property can be
                // assigned from a thread other than the UI one.
                LabelOkunanDeger.Dispatcher.Invoke(() => SetValue(Custom_OkuTextProperty, value));
            }
        }

        private void TextRefresh()
        {
            // Only indexes 0 to Length-1 pick a line. A negative or too large index keeps the
            // previous text, for example 5 with a three-line list.
            if (CustomListe != null && CustomListe.Length >= 0 && CustomOkuInt < CustomListe.Length && CustomOkuInt > -1)
                Custom_OkuText = CustomListe[CustomOkuInt];
        }

        [Category("Ek Özellikler")]
        [DefaultValue("0")]
        public object Custom_OkuInt
        {
            // Returns the stored int boxed as object; the setter accepts anything Convert.ToInt64
            // can convert.
            get => CustomOkuInt;
            set
            {

                // A DWord reading above int.MaxValue lies outside any list and counts as -1,
                // which TextRefresh leaves alone.
                long deger = Convert.ToInt64(value);
                CustomOkuInt = deger > int.MaxValue ? -1 : (int)deger;
                // Refreshes at once, so each new reading updates the text.
                TextRefresh();
            }
        }



        #endregion
        #endregion

        #region Methods From EasyModbus
        /// <summary>
        /// Cihazdan değer okunur ve listedeki karşılığı gösterilir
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
                    // Each case keeps the register's own signedness: a Short of -1 stays -1 and
                    // shows nothing, while a Word of 65535 stays 65535. Any DataType not listed
                    // leaves the index unchanged, yet the read still reports success.
                    case DataType.Short: Custom_OkuInt = Convert.ToInt16(result.Value);break;
                    case DataType.Word: Custom_OkuInt = Convert.ToUInt16(result.Value); break;
                    case DataType.Long: Custom_OkuInt = Convert.ToInt32(result.Value); break;
                    case DataType.DWord: Custom_OkuInt = Convert.ToUInt32(result.Value); break;
                }
                UpdateUI(Colors.White);
                return true;
            }

            UpdateUI(Colors.Red);
            return false;
        }

        private void UpdateUI( Color color)
        {
            SolidColorBrush NewColor = new SolidColorBrush(color);
            // A frozen brush can be used from any thread; it is created on the calling thread and
            // applied on the label's dispatcher.
            NewColor.Freeze();
            var uiElements = new List<Control> 
            { 
                this.Label_ParemetreAdi, 
                this.Label_ParametreAdi_2,
                this.LabelOkunanDeger,
            };

            // Runs on the labels' UI thread and blocks the caller until all three foregrounds are
            // set.
            Label_ParemetreAdi.Dispatcher.Invoke(() =>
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
            // The returned bool is ignored here; the colours already show the outcome.
            await Custom_CihazDegeriOkuAsync();
        }
    }
}
