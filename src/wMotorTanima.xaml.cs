/*
 * Shows the drive's firmware and hardware versions, runs hall sensor detection, and reads, writes
 * or factory-resets the hall configuration through csGenel register calls. The constructor takes
 * register addresses from stored settings before any read. Detection runs in the modal
 * wMotorTanimaBekleme window, and its detected pattern fills ComboBox_SensorTani, can be copied to
 * ComboBox_FlashYazOku and is written from there. Both combo boxes list the same lookup rows keyed
 * by Deger. Preview key handlers separately watch for a key sequence typed while Ctrl is held,
 * which toggles the owner's Btn_Production button.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace BRIRAVAN
{
    /// <summary>
    /// wMotorTanima.xaml etkileşim mantığı
    /// </summary>
    public partial class wMotorTanima : Window
    {
        public int ScopeOrnekKayitSayisi;
        public int ScopeBeklemeSuresi;

        public wMotorTanima()
        {
            InitializeComponent();

            /* Klavyeden tuşa basıldığı zaman oluşacak olay */
            PreviewKeyDown += Window_KeyDown;
            /* Klavyeden tuştan el çekildiğinde oluşacak olay */
            PreviewKeyUp += Window_KeyUp;

            // Readonly fields can still be assigned in the constructor, so these settings values
            // replace the field initializers; int.Parse throws if a stored setting is not an
            // integer.
            HallTanimaAdresi = int.Parse(csGenel.AyarlariYukle(AyarAlani.HallTanimaAdresi).ToString());
            HallPaternOkumaAdresi = int.Parse(csGenel.AyarlariYukle(AyarAlani.HallPaternOkumaAdresi).ToString());
            HallIslemDurumuSorgulamaAdresi = int.Parse(csGenel.AyarlariYukle(AyarAlani.HallIslemDurumuSorgulamaAdresi).ToString());
            HallKonfigurasyonOkumaYazmaAdresi = int.Parse(csGenel.AyarlariYukle(AyarAlani.HallKonfigurasyonOkumaYazmaAdresi).ToString());
            FirmwareVersiyonAdresi = int.Parse(csGenel.AyarlariYukle(AyarAlani.FirmwareVersiyonAdresi).ToString());
            HardwareVersiyonAdresi = int.Parse(csGenel.AyarlariYukle(AyarAlani.HardwareVersiyonAdresi).ToString());
            FabrikaAyarlariAdresi = int.Parse(csGenel.AyarlariYukle(AyarAlani.FabrikaAyarlariAdresi).ToString());
            FabrikaAyarlariDeger = int.Parse(csGenel.AyarlariYukle(AyarAlani.FabrikaAyarlariDeger).ToString());

            /* Firmware versiyonu okunuyor */
            object readValue;
            csGenel.ReadSingleRegister(FirmwareVersiyonAdresi, DataType.Long, out readValue);
            var strValue = Convert.ToString(readValue);
            // Padding to nine digits keeps the fixed Substring slices in range for shorter values,
            // and digits beyond the ninth are not shown. Example: 10203 becomes 000010203 and
            // displays as V0.0.0.01.02.03.
            strValue = strValue.PadLeft(9, '0');
            Label_FirmwareVersiyon.Content = "V" + strValue.Substring(0, 1) + "." + strValue.Substring(1, 1) + "." + strValue.Substring(2, 1) + "." +
                                             strValue.Substring(3, 2) + "." + strValue.Substring(5, 2) + "." + strValue.Substring(7, 2);

            /* Hardware versiyonu okunuyor */
            object readValue1;
            csGenel.ReadSingleRegister(HardwareVersiyonAdresi, DataType.Long, out readValue1);
            var strValue1 = Convert.ToString(readValue1);
            strValue1 = strValue1.PadLeft(9, '0');
            // Uses the same nine-digit layout as firmware, but shows digits one to seven grouped
            // 1.1.1.2.2 and then the ninth digit after "-r."; the eighth digit is not shown.
            // Example: 123456789 displays as V1.2.3.45.67-r.9.
            Label_HardwareVersiyon.Content = "V" + strValue1.Substring(0, 1) + "." + strValue1.Substring(1, 1) + "." + strValue1.Substring(2, 1) + "." +
                                             strValue1.Substring(3, 2) + "." + strValue1.Substring(5, 2) + "-r." + strValue1.Substring(8, 1);


            // The CASE picks the Turkish name when csGenel.ProgramDili is 1 and the US English
            // name when it is 2; any other value gives a NULL name. Both combo boxes display Adi
            // and take Deger as their value, so register values select items by matching Deger.
            var dataTable =
                DB.GetDataTable("SELECT [Deger], CASE " + csGenel.ProgramDili + " WHEN 1 THEN [Adi_Tr] WHEN 2 THEN [Adi_En_US] END AS Adi  FROM" +
                                "[T_EsnekListe] WHERE" +
                                "[TipId] = 2 " +
                                "ORDER BY Deger ASC ");
            ComboBox_FlashYazOku.ItemsSource = dataTable.AsDataView();
            ComboBox_FlashYazOku.DisplayMemberPath = "Adi";
            ComboBox_FlashYazOku.SelectedValuePath = "Deger";

            ComboBox_SensorTani.ItemsSource = dataTable.AsDataView();
            ComboBox_SensorTani.DisplayMemberPath = "Adi";
            ComboBox_SensorTani.SelectedValuePath = "Deger";

            // Loads the current hall configuration into ComboBox_FlashYazOku; the call is not
            // awaited, so the constructor returns before the selection appears.
            Button_Oku_Click(null, null);
        }

        public object PreviousActivePageProduction { get; private set; }

        /* Sağ üst tarafta yer alan ve pencerenin kapatılmasını sağlayan 'X' işaretli buton.*/
        private void btn_Kapat_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /* Arka planda bulunan Kesik Kesik kısımdan butona basılı tutulup sürükleme yapılırsa formun sürekleme efektini sağlayıyor.*/
        private void brd_Surukle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /* Touch Hall sensör programlama */
        /* Button Tani Start */
        private async void Button_Tani_Click(object sender, RoutedEventArgs e)
        {
            // Yes starts detection. A true result from the modal window means it saw the completed
            // status, and only then is the detected pattern read back; any exception, including
            // one from that read, ends in an error box. No sets DijitaliAc and closes this window
            // with a false result, which requires this window to have been opened with ShowDialog.
            if (MessageBox.Show(Application.Current.Resources["String_MotorTanimaMesaj1"].ToString(), Application.Current.Resources["String_DikkatOnemliUyari"].ToString(), MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                try
                {
                    var win = new wMotorTanimaBekleme(HallTanimaAdresi, HallIslemDurumuSorgulamaAdresi);
                    if (win.ShowDialog() == true)
                    {
                        MessageBox.Show(Application.Current.Resources["String_TanimaIslemiTamamlanmistir"].ToString());
                        var allData = await csGenel.ReadSingleRegisterAsync(HallPaternOkumaAdresi, DataType.Word);
                        if (allData.Success)
                        {
                            // Selects the item whose Deger equals the read value; a value with no
                            // matching row leaves nothing selected.
                            ComboBox_SensorTani.SelectedValue = allData.Value;
                        }
                        else
                        {
                            MessageBox.Show(Application.Current.Resources["String_SensorBulunamadi"].ToString());
                        }
                    }
                    else
                    {
                        MessageBox.Show(Application.Current.Resources["String_SensorBulunamadi"].ToString());
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.ToString(), Application.Current.Resources["String_Hata"].ToString(), MessageBoxButton.OK, MessageBoxImage.Stop);
                }
            }
            else
            {
                DijitaliAc = true;
                DialogResult = false;
            }
        } /* Button Tani End */

        public bool DijitaliAc;

        /// <summary>
        /// Only copies the detected pattern into the write box; nothing reaches the device until
        /// Button_Yaz_Click.
        /// </summary>
        private void Button_DegerleriAktar_Click(object sender, RoutedEventArgs e)
        {
            ComboBox_FlashYazOku.SelectedValue = ComboBox_SensorTani.SelectedValue;
        }

        private async void Button_Yaz_Click(object sender, RoutedEventArgs e)
        {
            await csGenel.WriteSingleRegisterAsync(HallKonfigurasyonOkumaYazmaAdresi, DataType.Word, ComboBox_FlashYazOku.SelectedValue);
        }

        private async void Button_Sifirla_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to reset to factory settings?", "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Warning) ==
                MessageBoxResult.Yes)
            {
                // Writes FabrikaAyarlariDeger to FabrikaAyarlariAdresi, both taken from settings
                // in the constructor.
                await csGenel.WriteSingleRegisterAsync(FabrikaAyarlariAdresi, DataType.Word, FabrikaAyarlariDeger);
            }
        }

        private async void Button_Oku_Click(object sender, RoutedEventArgs e)
        {
            var allData = await csGenel.ReadSingleRegisterAsync(HallKonfigurasyonOkumaYazmaAdresi, DataType.Word);
            // A failed read leaves the previous selection in place.
            if (allData.Success)
            {
                ComboBox_FlashYazOku.SelectedValue = allData.Value;
            }
        }
        private int currentKeyIndex;
        private bool ctrlPressed;
        private readonly int HallTanimaAdresi = 40045;
        private readonly int HallPaternOkumaAdresi = 40046;
        private readonly int HallIslemDurumuSorgulamaAdresi = 40053;
        private readonly int HallKonfigurasyonOkumaYazmaAdresi = 40054;
        private readonly int FirmwareVersiyonAdresi = 42008;
        private readonly int HardwareVersiyonAdresi = 42010;
        private readonly int FabrikaAyarlariAdresi = 42007;
        private readonly int FabrikaAyarlariDeger = 1453;

        /* Production mode Start */
        readonly List<Key> sequence = new List<Key> { Key.N, Key.E, Key.S, Key.NumPad1, Key.D1, Key.NumPad4, Key.D4, Key.NumPad5, Key.D5, Key.NumPad3, Key.D3 };

        /// <summary>
        /// Matches sequence in order while Ctrl is held. Positions 3/4, 5/6, 7/8 and 9/10 each hold
        /// the numpad and top-row key for one digit, so either key moves the index forward by two.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                ctrlPressed = true;

            if (ctrlPressed)
            {
                // At a digit position a non-matching key neither advances nor resets the index; at
                // any other position every other key, Ctrl included, restarts at 0. Example: N→1,
                // E→2, S→3, then 1, 4, 5 and 3 from either row give 5, 7, 9 and 11, which equals
                // sequence.Count.
                if (currentKeyIndex == 3 || currentKeyIndex == 5 || currentKeyIndex == 7 || currentKeyIndex == 9)
                {
                    if (e.Key == sequence[currentKeyIndex] || e.Key == sequence[currentKeyIndex + 1])
                        currentKeyIndex += 2;
                }
                else if (sequence[currentKeyIndex] == e.Key)
                    currentKeyIndex++;
                else
                    currentKeyIndex = 0;

                if (currentKeyIndex == sequence.Count)
                {
                    /* Tüm tuşlar sırayla basıldı */
                    var anaSayfa = this.Owner as wAnaSayfa;

                    // Requires the owner to be a wAnaSayfa. Completing the sequence toggles
                    // Btn_Production between visible and hidden, and hiding it while its border is
                    // white also runs the owner's Btn_Hakkimizda_Click; the index then returns to
                    // 0.
                    if (anaSayfa.Btn_Production.Visibility == Visibility.Visible)
                    {
                        anaSayfa.Btn_Production.Visibility = Visibility.Hidden;
                        if (anaSayfa.Btn_Production.BorderBrush == Brushes.White)
                        {
                            anaSayfa.Btn_Hakkimizda_Click(sender, e);
                        }
                    }
                    else if (anaSayfa.Btn_Production.Visibility == Visibility.Hidden || anaSayfa.Btn_Production.Visibility == Visibility.Collapsed)
                    {
                        anaSayfa.Btn_Production.Visibility = Visibility.Visible;
                    }

                    currentKeyIndex = 0;
                }
            }
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing Ctrl drops any partial progress, so the whole sequence must be typed
            // within one Ctrl hold.
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                ctrlPressed = false;
                currentKeyIndex = 0;
                e.Handled = true;
            }
        }
    }
}
