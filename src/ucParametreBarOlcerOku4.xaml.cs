/*
 * Shows one device value on a rotary gauge and a percentage label, reading it over Modbus from a
 * single register. The constructor fixes the register address and scaling and picks the
 * description text from the language setting. When the control loads while the active page is a
 * ucStatus, a one-second DispatcherTimer repeats the read, and unloading stops that timer; the
 * read button triggers a single read on any page. Each successful read stores the signed scaled
 * value in Custom_Double and shows its absolute value on both the gauge and the label.
 */
using EasyModbus;
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.ComponentModel;

namespace BRIRAVAN
{
    public partial class ucParametreBarOlcerOku4 : UserControl
    {
        #region Değişkenler
        private DispatcherTimer SeriOku = null;
        #endregion
        #region Ozellikler
        [System.ComponentModel.Description("Değerin okunacağı adresin büyüklüğü")]
        [System.ComponentModel.Category("Ek Özellikler")]
        [System.ComponentModel.DefaultValue(1)]
        public DataType Custom_ParametreDataType { get; set; } = DataType.Word;
        public int Columns { get => (int)GetValue(ColumnsProperty); set => SetValue(ColumnsProperty, value); }
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(int), typeof(ucParametreBarOlcerOku4), new PropertyMetadata(0));
        [System.ComponentModel.Description("Sayının görünüm şekli")]
        [System.ComponentModel.Category("Ek Özellikler")]
        public string Custom_DataFormat { get; set; }
        [System.ComponentModel.Description("Değerin ölçeklendirilmesi")]
        [System.ComponentModel.Category("Ek Özellikler")]
        [System.ComponentModel.DefaultValue(1)]
        public double Custom_Scaling { get; set; }
        [System.ComponentModel.Category("Ek Özellikler")]
        public string Custom_Index { get; set; }
        [System.ComponentModel.Description("Değerin okunacağı adresi")]
        [System.ComponentModel.Category("Ek Özellikler")]
        public int Custom_Address { get; set; }
        [System.ComponentModel.Description("En büyük yazılacak değer")]
        [System.ComponentModel.Category("Ek Özellikler")]
        public double Custom_MaxValue { get { return RotaryControl_Grafik.Maximum; }set { RotaryControl_Grafik.Maximum = value; }  }
        [System.ComponentModel.Description("En küçük yazılacak değer")]
        [System.ComponentModel.Category("Ek Özellikler")]
        public double Custom_MinValue { get { return RotaryControl_Grafik.Minimum; } set { RotaryControl_Grafik.Minimum = value; } }
        [System.ComponentModel.Category("Ek Özellikler")]
        [System.ComponentModel.DefaultValue("Aciklama")]
        public string Custom_Aciklama
        {
            // Throws if the label has no content; the constructor always sets it.
            get { return Label_Aciklama.Content.ToString(); }
            set { Label_Aciklama.Content = value; }
        }
        [System.ComponentModel.Category("Ek Özellikler")]
        [System.ComponentModel.DefaultValue("Sembol")]
        public string Custom_Sembol { get; set; }
        [System.ComponentModel.Category("Ek Özellikler")]
        public double Custom_Double { get; set; }
        #endregion
        #region NotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        private SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
        public ucParametreBarOlcerOku4()
        {
            InitializeComponent();
            Custom_Scaling = 0.1;
            Custom_Address = 40117;

            Custom_Aciklama = "ACTIVE SPEED REFERENCE";
            // Setting "1" selects the Turkish text; any other value keeps the English one.
            if (BRIRAVAN.Properties.Settings.Default.Dil == "1")
                Custom_Aciklama= "AKTİF HIZ REFERANSI";

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public bool Custom_OkuGizle {get=>BtnOku.IsVisible; set
            {
                // True collapses the read button, false shows it.
                if (value)
                    BtnOku.Visibility = Visibility.Collapsed;
                else
                    BtnOku.Visibility = Visibility.Visible;
            } }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Polling starts only on the status page; on other pages values are read only through
            // the button.
            if (csGenel.AktifSayfa is ucStatus)
            {
                SeriOkuBaslat();
            }
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (SeriOku?.IsEnabled == true)
            {
                SeriOku.Stop();
            }
        }
        private void SeriOkuBaslat()
        {
            // The timer and its Tick handler are created once and reused, so loading again after
            // an unload restarts the same timer without attaching a second handler.
            if (SeriOku == null)
            {
                SeriOku = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1000) };
                SeriOku.Tick += async (s, args) =>
                {
                    await Custom_CihazDegeriOkuAsync();
                };
            }
            if (!SeriOku.IsEnabled)
            {
                SeriOku.Start();

            }
        }
        public async Task<bool> Custom_CihazDegeriOkuAsync()
        {
            // On a failed read nothing is updated and false is returned, so the gauge and label
            // keep the last good value.
            OperationResult r = await csGenel.ReadSingleRegisterAsync(Custom_Address, Custom_ParametreDataType);
            if (!r.Success) return false;

            // The product is taken in decimal: a raw 1234 with the 0.1 scaling gives 123.4, shown
            // as "123%"; a raw -500 gives -50, shown on the gauge and label as 50.
            decimal sayi = Convert.ToDecimal(r.Value) * (decimal)Custom_Scaling;
            Custom_Double = (double)sayi;
            // Runs the display update on the control's UI thread, since the awaited read may
            // resume on another thread.
            this.Dispatcher.Invoke(() =>
            {
                RotaryControl_Grafik.Value = Math.Abs(Custom_Double);
                Label_GirisDeger.Content = String.Format("{0:F0}%", Math.Abs(sayi));
            });


            return true;
        }
        private async void BtnOku_OnClick(object sender, RoutedEventArgs e)
        {
            await Custom_CihazDegeriOkuAsync();
        }
    }
}
