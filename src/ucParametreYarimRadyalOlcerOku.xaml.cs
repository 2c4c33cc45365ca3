/*
 * Shows a register value on a rotary dial and in a text label, read on demand through csGenel. A
 * read waits 100 ms, reads Custom_Address as Custom_ParametreDataType, and passes the raw value to
 * Custom_Double. Custom_Double scales that value and updates the dial and the label on the UI
 * thread. The dial's range is kept as MinimumValue plus a whole number of major tick steps, so a
 * requested maximum is rounded up to fit.
 */
using System;
using System.ComponentModel;
using System.Media;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace BRIRAVAN
{
    public partial class ucParametreYarimRadyalOlcerOku : UserControl
    {
        public ucParametreYarimRadyalOlcerOku()
        {
            InitializeComponent();
        }

       

        public bool Custom_OkuGizle
        {
            get => BtnOku.Visibility == Visibility.Collapsed;
            set
            {
                if (value)
                {
                    BtnOku.Visibility = Visibility.Collapsed;
                    // Hiding the button also shrinks the control by the height of grid row 3.
                    Height = Height - AnaGrid.RowDefinitions[3].Height.Value;
                }
                else
                {
                    BtnOku.Visibility = Visibility.Visible;
                }
            }
        }

        [Description("Sayının görünüm şekli"), Category("Ek Özellikler")]
        public string Custom_DataFormat { get; set; }

        [Description("Değerin okunacağı adresin büyüklüğü"), Category("Ek Özellikler"), DefaultValue(1)]
        public DataType Custom_ParametreDataType { get; set; }

        [Description("Değerin ölçeklendirilmesi"), Category("Ek Özellikler"), DefaultValue(1)]
        public double Custom_Scaling { get; set; } = 1;

        [Category("Ek Özellikler")]
        public string Custom_Index { get; set; }

        [Description("Değerin okunacağı adresi"), Category("Ek Özellikler")]
        public int Custom_Address { get; set; }

        [Description("En büyük yazılacak değer"), Category("Ek Özellikler")]
        public double Custom_MaxValue
        {
            // The maximum is worked out, not stored: with MinimumValue 0, an increment of 10 and
            // 11 major ticks, it is 0 + 10 * 10 = 100.
            get => Custom_MinValue + RotaryControl_Grafik.MajorTickIncrement * (RotaryControl_Grafik.NumberOfMajorTicks - 1);
            set
            {
                // This makes the span a multiple of the interval count. Example: min 0, 11 ticks
                // and value 95 give 95 % 10 = 5, hedef 10 - 5 = 5, and increment (95 + 5) / 10 =
                // 10, so the maximum reads back as 100. It uses the current Custom_MinValue, so
                // set the minimum first. NumberOfMajorTicks must be greater than 1.
                double hedef = (value - Custom_MinValue) % (RotaryControl_Grafik.NumberOfMajorTicks - 1);
                if (hedef > 0)
                {
                    hedef = (RotaryControl_Grafik.NumberOfMajorTicks - 1) - hedef;
                }
                double degis = (value - Custom_MinValue + hedef) / (RotaryControl_Grafik.NumberOfMajorTicks - 1);
                RotaryControl_Grafik.MajorTickIncrement = degis;
            }
        }

        [Description("En küçük yazılacak değer"), Category("Ek Özellikler")]
        public double Custom_MinValue
        {
            get => RotaryControl_Grafik.MinimumValue;
            set => RotaryControl_Grafik.MinimumValue = value;
        }

        [Category("Ek Özellikler"), DefaultValue("Aciklama")]
        public string Custom_Aciklama
        {
            get => Label_Aciklama.Content.ToString();
            set => Label_Aciklama.Content = value;
        }

        [Category("Ek Özellikler"), DefaultValue("Sembol")]
        public string Custom_Sembol { get; set; }

        public double Custom_Double
        {
            get => RotaryControl_Grafik.Value;
            set
            {
                // The setter takes a raw register value and stores it scaled, while the getter
                // returns the scaled dial value. With Custom_Scaling 0.1, raw 250 shows as 25.
                double sayi = value;
                sayi *= Custom_Scaling;
                // Invoke lets a read set the value after an await that may resume off the UI
                // thread.
                Dispatcher.Invoke(() => { RotaryControl_Grafik.Value = sayi; });
                Dispatcher.Invoke(() => { Label_Deger.Content = sayi.ToString(Custom_DataFormat) + " " + Custom_Sembol; });
            }
        }
        public async Task<bool> Custom_CihazDegeriOkuAsync()
        {
            await Task.Delay(100);
            var result = await csGenel.ReadSingleRegisterAsync(Custom_Address, Custom_ParametreDataType);

            // On failure, the dial and label keep their previous value.
            if (!result.Success)
            {
                return false;
            }
			Custom_Double = Convert.ToDouble(result.Value);
            return result.Success;

        }

        private async void BtnOku_OnClick(object sender, RoutedEventArgs e)
        {
            await Custom_CihazDegeriOkuAsync();
        }

    }
}
