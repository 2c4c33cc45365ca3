/*
 * Main window that loads the saved language, driver and port at startup, swaps pages into one
 * content grid from the menu buttons and opens modal dialogs. State is shared through csGenel: the
 * active page, the Modbus client, the port state and a list of TX/RX lines that a 500 ms timer
 * drains into a capped list box. Pages that read continuously are matched by exact type and driven
 * through dynamic calls, so those pages must have the called methods by name.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BRIRAVAN.Properties;
using EasyModbus;

namespace BRIRAVAN
{
    /// <summary>
    /// Ana pencere: sayfaları ve pencereleri açar, sürücüye bağlanır, durumu ve veri akışını gösterir.
    /// </summary>
    public partial class wAnaSayfa : Window
    {
        /// <summary>
        /// Sürekli okumayı Btn_DegerleriSurekliOku_Click() ile açıp kapatan sayfalar.
        /// </summary>
        private static readonly Type[] SurekliOkunanSayfalar = { typeof(ucDijital), typeof(ucOutputs), typeof(ucAdvanced), typeof(ucPIDKontrol), typeof(ucBatarya), typeof(ucModBus), typeof(ucCanBus) };

        /// <summary>
        /// Veri akışı listesinde tutulan en fazla satır.
        /// </summary>
        private const int VeriAkisiSatirSayisi = 500;

        public wAnaSayfa()
        {
            InitializeComponent();

            // Dil must hold integer text; a non-numeric value makes int.Parse throw here, out of
            // the constructor.
            csGenel.ProgramDili = int.Parse(Settings.Default.Dil);
            csGenel.SurucuId = Convert.ToInt32(csGenel.AyarlariYukle(AyarAlani.AktifSurucu));
            // The saved driver id is cast to DriverProductModel and its name shown; an id with no
            // matching member prints as the number itself.
            csGenel.SurucuAdi = ((csGenel.DriverProductModel)csGenel.SurucuId).ToString();
            Label_SurucuAdi.Content = csGenel.SurucuAdi;

            // Port seçimi son kaydedilen ayarlarla başlar.
            ComboBox_ComPort.ItemsSource = SerialPort.GetPortNames();
            ComboBox_ComPort.Text = csGenel.AyarlariYukle(AyarAlani.ComPort).ToString();
            CheckBox_SanalPort.IsChecked = Convert.ToInt32(csGenel.AyarlariYukle(AyarAlani.SanalComPort)) == 1;
            // This client is built for the saved port name but not connected; Btn_Baglan_Click
            // replaces it with one for the port chosen then.
            csGenel.Modbus = new ModbusClient(ComboBox_ComPort.Text);

            csGenel.DispatcherTimer_VeriAkisiLogGosterm.Interval = TimeSpan.FromMilliseconds(500);
            // Each tick moves the TX/RX lines collected in csGenel into ListBox_VeriAkisi.
            csGenel.DispatcherTimer_VeriAkisiLogGosterm.Tick += DispatcherTimer_VeriAkisiLogGosterm_Tick;

            csGenel.InitializeDefaultState();

            // Opens the status page first; no page is active yet, so SayfaAc's continuous-read
            // check finds nothing to stop.
            Btn_Status_Click(null, null);
        }

        #region Durum
        /// <summary>
        /// Mesajı durum satırında gösterir; "" satırı temizler. Zaman aşımı gibi ciddi hatalar kırmızı yazılır.
        /// </summary>
        public static void CatchErrorStatus(string mesaj, bool kirmizi)
        {
            // Static so any code can report; nothing happens while the main window is not a
            // wAnaSayfa.
            if (Application.Current.MainWindow is wAnaSayfa anaSayfa)
            {
                anaSayfa.TextBlock_Durum.Text = mesaj;
                anaSayfa.TextBlock_Durum.Foreground = kirmizi ? Brushes.Red : Brushes.White;
            }
        }

        /// <summary>
        /// csGenel'in biriktirdiği TX/RX satırlarını listeye aktarır.
        /// </summary>
        private void DispatcherTimer_VeriAkisiLogGosterm_Tick(object sender, EventArgs e)
        {
            // Copies the lines, then removes only as many leading entries as were copied, so lines
            // appended in between stay queued for the next tick.
            string[] satirlar = csGenel.GelenGidenAnaVeriListesi.ToArray();
            if (satirlar.Length == 0)
            {
                return;
            }
            csGenel.GelenGidenAnaVeriListesi.RemoveRange(0, satirlar.Length);

            foreach (string satir in satirlar)
            {
                ListBox_VeriAkisi.Items.Add(satir);
            }
            // Drops the oldest lines until 500 remain; e.g. 480 shown plus 30 new gives 510, and
            // the first 10 are removed.
            while (ListBox_VeriAkisi.Items.Count > VeriAkisiSatirSayisi)
            {
                ListBox_VeriAkisi.Items.RemoveAt(0);
            }
            Scroll.ToBottom(ListBox_VeriAkisi);
        }
        #endregion

        #region Baglanti
        private void Btn_Baglan_Click(object sender, RoutedEventArgs e)
        {
            // Any state other than Kapali, SanalPort included, makes this button a disconnect.
            if (csGenel.MevcutComPortDurumu != ComPortDurumu.Kapali)
            {
                csGenel.ComportKapat();
                Btn_Baglan.Content = "Connect";
                return;
            }

            string port = ComboBox_ComPort.Text;
            bool sanal = CheckBox_SanalPort.IsChecked == true;
            // Port and virtual flag are saved before the attempt, so even a port that fails to
            // open is preselected at the next start.
            csGenel.AyarlariKaydet(AyarAlani.ComPort, port);
            csGenel.AyarlariKaydet(AyarAlani.SanalComPort, sanal);

            // A new client is built per attempt because ModbusClient takes its port name only in
            // the constructor.
            csGenel.Modbus = new ModbusClient(port);
            if (csGenel.ComportAc(sanal))
            {
                // After a successful open, a virtual port is marked SanalPort.
                if (sanal)
                {
                    csGenel.MevcutComPortDurumu = ComPortDurumu.SanalPort;
                }
                Btn_Baglan.Content = "Disconnect";
            }
            else
            {
                CatchErrorStatus("Connection Error", false);
            }
        }
        #endregion

        #region Sayfalar
        /// <summary>
        /// Sayfayı içerik alanında açar ve düğmesini beyaz kenarla işaretler. Sürekli okuması açık
        /// bir sayfadan çıkılırken önce okuma durdurulur.
        /// </summary>
        private void SayfaAc(Button buton, UserControl sayfa)
        {
            // A continuously reading page is stopped by calling its toggle once before it is
            // replaced. The dynamic calls bind at run time, so a listed page type lacking
            // SurekliOkuCalisiyorMu or Btn_DegerleriSurekliOku_Click fails only when this line
            // runs.
            if (SurekliOkunanSayfaAcik() && ((dynamic)csGenel.AktifSayfa).SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor)
            {
                ((dynamic)csGenel.AktifSayfa).Btn_DegerleriSurekliOku_Click();
            }

            csGenel.IcerigiAc(Grid_Icerik, sayfa);

            // The foreach casts every menu child to Button, so StackPanel_Menu must hold only
            // buttons.
            foreach (Button menuButonu in StackPanel_Menu.Children)
            {
                menuButonu.BorderBrush = Brushes.Gray;
            }
            buton.BorderBrush = Brushes.White;
            // Reads csGenel.AktifSayfa again after IcerigiAc, enabling the shared toggle only for
            // types in SurekliOkunanSayfalar.
            Btn_SurekliOku.IsEnabled = SurekliOkunanSayfaAcik();
        }

        private static bool SurekliOkunanSayfaAcik()
        {
            // Exact type match: a subclass of a listed page does not count.
            return csGenel.AktifSayfa != null && Array.IndexOf(SurekliOkunanSayfalar, csGenel.AktifSayfa.GetType()) >= 0;
        }

        private void Btn_SurekliOku_Click(object sender, RoutedEventArgs e)
        {
            if (SurekliOkunanSayfaAcik())
            {
                ((dynamic)csGenel.AktifSayfa).Btn_DegerleriSurekliOku_Click();
            }
        }

        private void Btn_Status_Click(object sender, RoutedEventArgs e) => SayfaAc(Btn_Status, new ucStatus());

        private void Btn_Dijital_Click(object sender, RoutedEventArgs e) => SayfaAc(Btn_Dijital, new ucDijital());

        private void Btn_Outputs_Click(object sender, RoutedEventArgs e) => SayfaAc(Btn_Outputs, new ucOutputs());

        private void Btn_Motor_Click(object sender, RoutedEventArgs e)
        {
            ucMotor sayfa = new ucMotor();
            SayfaAc(Btn_Motor, sayfa);
            // The motor page, like the diagnostic page, is filled by EkraniGuncelle only after
            // SayfaAc has placed it.
            sayfa.EkraniGuncelle();
        }

        private void Btn_Advanced_Click(object sender, RoutedEventArgs e) => SayfaAc(Btn_Advanced, new ucAdvanced());

        private void Btn_Diagnostic_Click(object sender, RoutedEventArgs e)
        {
            ucDiagnostic sayfa = new ucDiagnostic();
            SayfaAc(Btn_Diagnostic, sayfa);
            sayfa.EkraniGuncelle();
        }

        private void Btn_ModBus_Click(object sender, RoutedEventArgs e) => SayfaAc(Btn_ModBus, new ucModBus());

        private void Btn_CanBus_Click(object sender, RoutedEventArgs e) => SayfaAc(Btn_CanBus, new ucCanBus());

        private void Btn_PID_Click(object sender, RoutedEventArgs e) => SayfaAc(Btn_PID, new ucPIDKontrol());

        private void Btn_Batarya_Click(object sender, RoutedEventArgs e) => SayfaAc(Btn_Batarya, new ucBatarya());

        private void Btn_Production_Click(object sender, RoutedEventArgs e) => SayfaAc(Btn_Production, new ucProduction());

        internal void Btn_Hakkimizda_Click(object sender, RoutedEventArgs e) => SayfaAc(Btn_Hakkimizda, new ucHakkimizda());
        #endregion

        #region Pencereler
        private void Btn_MotorTanima_Click(object sender, RoutedEventArgs e)
        {
            wMotorTanima pencere = new wMotorTanima { Owner = this };
            csGenel.WindowShowDialogAc(pencere, true);
            // The dialog's DijitaliAc flag, read once WindowShowDialogAc returns, decides whether
            // the digital page opens next.
            if (pencere.DijitaliAc)
            {
                Btn_Dijital_Click(sender, e);
            }
        }

        private void Btn_Kanallar_Click(object sender, RoutedEventArgs e)
        {
            csGenel.WindowShowDialogAc(new wKanallar { Owner = this }, true);
        }
        #endregion
    }
}
