using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EasyModbus;
using BRIRAVAN.View;


namespace BRIRAVAN
{
    public partial class ucParametreSpeedLevel : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// When true, Custom_CihazDegeriOkuAsync returns true without reading the register, so the
        /// slider keeps the value the operator is setting.
        /// </summary>
        bool YazmaIslemiYapOkumayiKapat;
        /// <summary>
        /// True while a read sets the slider, so Slider_Grafik_ValueChanged does not write the
        /// read value back.
        /// </summary>
        bool OkumaIslemi;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public ucParametreSpeedLevel()
        {
            InitializeComponent();
            Custom_Aciklama = "Speed Level";
            // Settings value "1" selects the Turkish caption; any other value keeps "Speed Level".
            if (Properties.Settings.Default.Dil == "1")
            {
              
                Custom_Aciklama = "Hız Seviyesi";
            }
            Loaded += UserControl_Loaded;
        }
        public event EventHandler RadyalChanged;

        /// <summary>
        /// Shows Custom_Double in the text box on load. UpdateDisplayValue stores the same value
        /// back into Custom_Double.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateDisplayValue(Custom_Double);
        }
        /// <summary>
        /// Runs for every change of Slider_Grafik.Value, including changes made in code, so each of
        /// those also writes the register, except a change made by a read.
        /// </summary>
        private async void Slider_Grafik_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateDisplayValue(e.NewValue);
            if (OkumaIslemi)
            {
                return;
            }
            // The raw register value is the slider value divided by Custom_Scaling and truncated
            // toward zero: 37.8 with scaling 0.5 gives 75. Scaling must not be 0.
            int deger = (int)(e.NewValue / Custom_Scaling);
            await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, deger);
        }


        public bool Custom_OkuGizle
        {
            get => BtnOku.Visibility == Visibility.Collapsed;
            // True collapses the read button; false shows it.
            set
            {
                if (value)
                {
                    BtnOku.Visibility = Visibility.Collapsed;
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
            get => Slider_Grafik.Maximum;
            set => Slider_Grafik.Maximum = value;
        }

        [Description("En küçük yazılacak değer"), Category("Ek Özellikler")]
        public double Custom_MinValue
        {
            get => Slider_Grafik.Minimum;
            set => Slider_Grafik.Minimum = value;
        }

        [Category("Ek Özellikler"), DefaultValue("Aciklama")]
        public string Custom_Aciklama
        {
            get => Label_Aciklama.Content.ToString();
            set => Label_Aciklama.Content = value;
        }

        [Category("Ek Özellikler"), DefaultValue("Sembol")]
        public string Custom_Sembol { get; set; }

		[Category("Ek Özellikler")]
		public double Custom_Double { get; set; }

		/// <summary>
		/// Reads the register and multiplies it by Custom_Scaling: raw 75 with scaling 0.5 gives
		/// 37.5. Returns false only when the read fails, and the slider is then left unchanged.
		/// </summary>
		public async Task<bool> Custom_CihazDegeriOkuAsync()
        {
            if (YazmaIslemiYapOkumayiKapat)
            {
				return true;
            }
            
				var result = await csGenel.ReadSingleRegisterAsync(Custom_Address, Custom_ParametreDataType);
				if (!result.Success)
				{
					return false;
				}

				double sayi = Convert.ToDouble(result.Value);
				sayi *= Custom_Scaling;

                Custom_Double = sayi;
                // Setting the slider raises Slider_Grafik_ValueChanged, which OkumaIslemi keeps
                // from writing the read value back. Invoke lets this run from a non-UI thread and
                // blocks until the value is set.
                Dispatcher.Invoke(() =>
				{
					OkumaIslemi = true;
					Slider_Grafik.Value = Custom_Double;
					OkumaIslemi = false;
                });

			return true;
        }

        private async void BtnOku_OnClick(object sender, RoutedEventArgs e)
        {
            await Custom_CihazDegeriOkuAsync();
        }

        /// <summary>
        /// Acts only while the left button is held. The value is clamped to
        /// Custom_MinValue/Custom_MaxValue, and RadyalChanged is raised after the write is awaited,
        /// whatever its result.
        /// </summary>
        private async void RotaryControl_Grafik_MouseMove(object sender, MouseEventArgs e)
        {
   
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Mouse pozisyonunu al
                System.Windows.Point position = e.GetPosition(Slider_Grafik);

                // Yeni değeri hesapla
                double newValue = CalculateValueFromPosition(position);

                // Değeri kesin sınırlar içinde tut
                newValue = Math.Max(Custom_MinValue, Math.Min(Custom_MaxValue, newValue));

                // Arayüzü güncelle
                Slider_Grafik.Value = newValue;
                Label_GirisDeger.Text = newValue.ToString("F0", CultureInfo.InvariantCulture);
                int deger = (int)(newValue / Custom_Scaling);
                await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, deger);
                RadyalChanged?.Invoke(this,new EventArgs());
            }
        }
       
        /// <summary>
        /// Maps x linearly across the slider width onto 0–100, whatever Minimum and Maximum are: x
        /// = 75 on a 300-wide slider gives 25.
        /// </summary>
        private double CalculateValueFromPosition(System.Windows.Point position)
        {
           
            double totalWidth = Slider_Grafik.ActualWidth;
            double delta = position.X / totalWidth;
            delta = Math.Max(0, Math.Min(1, delta)); // Delta değerini 0 ile 1 arasında sınırlıyoruz

            // Delta değerini 0 ile 100 arasındaki gerçek değere dönüştürüyoruz
            return (delta) * 100;
        }

        /// <summary>
        /// Uses Minimum and Maximum, unlike CalculateValueFromPosition, and only updates the text;
        /// nothing is written here.
        /// </summary>
        private void Slider_Grafik_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Slider slider)
            {
                // Tıkalınan noktayı bul
                Point clickPosition = e.GetPosition(slider);

                // Sliderın genişliğine göre değer hesapla
                double value = (clickPosition.X / slider.ActualWidth) * (slider.Maximum - slider.Minimum) + slider.Minimum;

                // Label_GirisDeger'i güncelle
                UpdateDisplayValue(value);
            }
        }
        /// <summary>
        /// x = 115 on a 230-wide slider with range 0–100 gives 50. Setting slider.Value also runs
        /// Slider_Grafik_ValueChanged, which writes the same raw value, so one click can write the
        /// register twice.
        /// </summary>
        private async void Slider_Grafik_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Slider slider)
            {
                // Tıkalınan noktayı bul
                Point clickPosition = e.GetPosition(slider);

                // Sliderın genişliğine göre değer hesapla
                double value = (clickPosition.X / slider.ActualWidth) * (slider.Maximum - slider.Minimum) + slider.Minimum;

                // Direkt olarak sliderın değerini ayarla
                // Bu, sliderın ValueChanged olayını tetikler
                slider.Value = value;
                UpdateDisplayValue(value);
                int deger = (int)(value / Custom_Scaling);
                await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, deger);
            }
        }

        private async void RotaryControl_Grafik_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse tıklanma noktasının pozisyonunu al
            System.Windows.Point position = e.GetPosition(Slider_Grafik);

            // Slider genişliğine göre değer hesapla
            double newValue = CalculateValueFromPosition(position);

            // Değeri kesin sınırlar içinde tut
            newValue = Math.Max(Custom_MinValue, Math.Min(Custom_MaxValue, newValue));

            // Arayüzü güncelle
            Slider_Grafik.Value = newValue; // Bu, ValueChanged event'ini tetikleyecektir
            Label_GirisDeger.Text = newValue.ToString("F0", CultureInfo.InvariantCulture);
            int deger = (int)(newValue / Custom_Scaling);
            await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, deger);
            RadyalChanged?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// Accepts digits and a single decimal separator. A typed comma becomes a period appended
        /// at the end of the text, not at the caret: "12" plus ',' gives "12.".
        /// </summary>
        private void myTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Check if the new input is a digit, comma, or period
            if (!char.IsDigit(e.Text, e.Text.Length - 1))
            {
                // Allow one comma or period to be added if one doesn't already exist
                if (e.Text != "." && e.Text != ",")
                {
                    e.Handled = true;
                    return;
                }

                // Allow only comma or period, but only one
                if (e.Text == "." || e.Text == ",")
                {
                    if (Label_GirisDeger.Text.Contains(",") || Label_GirisDeger.Text.Contains("."))
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }

            // Transform comma to period
            if (e.Text == "," && !Label_GirisDeger.Text.Contains("."))
            {
                e.Handled = true;
                Label_GirisDeger.Text += ".";
                Label_GirisDeger.CaretIndex = Label_GirisDeger.Text.Length; // Move the caret to the end
            }
        }
       
        private async void Rotary_Grafik_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateDisplayValue(e.NewValue);
            int deger = (int)(e.NewValue / Custom_Scaling);
            await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, deger);
        }

        private async void myTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string inputText = Label_GirisDeger.Text;
            // Only Enter is acted on, and e.Handled is never set, so every key still reaches the
            // text box.
            if (Keyboard.IsKeyDown(Key.Return))
            {
                double sayi;
                // Parsing uses the invariant culture, so only '.' separates decimals. Text ending
                // in the "%" that UpdateDisplayValue writes fails to parse, and nothing is sent.
                if (double.TryParse(inputText, NumberStyles.Float, CultureInfo.InvariantCulture, out sayi))
                {
                    // The value is compared, rounded to one decimal, both before and after
                    // clamping to Custom_MinValue/Custom_MaxValue. With Custom_Double at a maximum
                    // of 100, typing 150 passes this check, is clamped to 100, and the second
                    // check stops the write.
                    if (Math.Round(sayi, 1) != Custom_Double)
                    {
                        // Sınırlar içinde mi kontrol et ve değeri güncelle
                        if (sayi < Custom_MinValue)
                        { sayi = Custom_MinValue; }
                        else if (sayi > Custom_MaxValue)
                        { sayi = Custom_MaxValue; }

                        if (Math.Round(sayi, 1) != Custom_Double)
                        {
                            // 42.46 is stored as 42.5 and, with scaling 1, written as 42.
                            Custom_Double = Math.Round(sayi, 1);
                            int deger = (int)(Custom_Double / Custom_Scaling);
                            await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, deger);
                            // This raises Slider_Grafik_ValueChanged, which formats the text with
                            // "%". The assignment below then replaces that text with an
                            // invariant string, which the parse above accepts.
                            Slider_Grafik.Value = Convert.ToDouble(Custom_Double);
                        
                            Label_GirisDeger.Text = Custom_Double.ToString(CultureInfo.InvariantCulture);
                            Label_GirisDeger.CaretIndex = Label_GirisDeger.Text.Length; // Move the caret to the end
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Custom_Double follows every displayed value. F0 rounds, so 49.6 shows as "50%".
        /// </summary>
        private void UpdateDisplayValue(double value)
        {
            Custom_Double = value;
            Label_GirisDeger.Text = string.Format("{0:F0}%", value);
        }

        private void RotaryControl_Grafik_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the flag lets Custom_CihazDegeriOkuAsync read the device again.
            YazmaIslemiYapOkumayiKapat = false;
        }
    }
}
