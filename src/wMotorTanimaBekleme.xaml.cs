/*
 * Shows hall detection progress in a modal window. The constructor loads the status names, sends
 * the start command and starts a one-second timer; each tick reads the status register and appends
 * one timestamped line. A status marked as finished stops the timer. BtnDurdur_OnClick then writes
 * the stop command and closes with true if the timer had stopped on completion, or false if the
 * user cut detection short.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace BRIRAVAN
{
    public partial class wMotorTanimaBekleme : Window
    {
        private readonly int localHALLTanimaStartStopAdresi;
        private readonly int localHALLIslemDurumuAdresi;
        private readonly System.Data.DataTable DataTable_HALLIslemDurumlari;

        public wMotorTanimaBekleme(int HALLTanimaStartStopAdresi, int HALLIslemDurumuAdresi)
        {
            InitializeComponent();

            localHALLTanimaStartStopAdresi = HALLTanimaStartStopAdresi;
            localHALLIslemDurumuAdresi = HALLIslemDurumuAdresi;
            // Statuses are later looked up by row position in this Deger-ordered list rather than
            // by matching Deger, so a status value of n maps to the row at index n.
            DataTable_HALLIslemDurumlari = DB.GetDataTable("SELECT [Deger], CASE " + csGenel.ProgramDili +
                                                           " WHEN 1 THEN [Adi_Tr] WHEN 2 THEN [Adi_En_US] " +
                                                           "END AS Adi, IslemTamamlandi FROM [T_EsnekListe] WHERE [TipId] = 1 ORDER BY Deger ASC");
            // Not awaited. Polling starts right away, so early ticks may read the status from
            // before the start command lands; a failed start is shown in the list.
            WriteStartCommandAsync();
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1); /* 1 saniyede bir */
            dispatcherTimer.Start();
            // Closing the window by any means stops the polling.
            Closed += (sender, e) => dispatcherTimer.Stop();
        }

        private void brd_Surukle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private readonly DispatcherTimer dispatcherTimer = new DispatcherTimer();

        private async void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                var allData = await csGenel.ReadSingleRegisterAsync(localHALLIslemDurumuAdresi, DataType.Word);
                // Failed reads, non-numeric values and values outside the list add no line and
                // leave the timer running.
                if (allData.Success && int.TryParse(allData.Value.ToString(), out int durumId) && durumId >= 0 && durumId < DataTable_HALLIslemDurumlari.Rows.Count)
                {
                    var IslemAdi = DataTable_HALLIslemDurumlari.Rows[durumId]["Adi"].ToString();
                    // IslemTamamlandi goes through ToString and bool.TryParse, which accepts only
                    // True or False text in any letter case, so a value that renders otherwise
                    // never ends the polling.
                    var islemTamamlandi = DataTable_HALLIslemDurumlari.Rows[durumId]["IslemTamamlandi"].ToString();
                    ListBox_HallSensorCalismaDurumu.Items.Add($"{DateTime.Now:HH:mm:ss} {IslemAdi}");
                    // A tick whose read overlapped the one that already stopped the timer does
                    // nothing.
                    if (bool.TryParse(islemTamamlandi, out bool sonuc) && sonuc && dispatcherTimer.IsEnabled)
                    {
                        // With the checkbox unticked, the timer stays stopped and the window waits
                        // for the user; a later BtnDurdur click then finds the timer stopped and
                        // returns true.
                        dispatcherTimer.Stop();
                        if (CheckBox_IslemSonuPencereKapat.IsChecked == true)
                        {
                            /* Programlama sonrası bekleme yapmıyor */
                            BtnDurdur_OnClick(null, null);
                        }
                    }

                    Scroll.ToBottom(ListBox_HallSensorCalismaDurumu);
                }
            }
            catch (Exception exception)
            {
                // The error is logged as a line, and polling continues at the next tick.
                ListBox_HallSensorCalismaDurumu.Items.Add($"Hata: {exception.Message}");
            }
        }

        private async System.Threading.Tasks.Task WriteStartCommandAsync()
        {
            OperationResult sonuc = await csGenel.WriteSingleRegisterAsync(localHALLTanimaStartStopAdresi, DataType.Word, 1);
            if (!sonuc.Success)
            {
                ListBox_HallSensorCalismaDurumu.Items.Add($"Hata: {sonuc.Value}");
            }
        }

        /// <summary>
        /// Writes 0 to the start/stop register before choosing the result; a timer that is still
        /// running means detection had not completed, which gives false.
        /// </summary>
        private async void BtnDurdur_OnClick(object sender, RoutedEventArgs e)
        {
            await csGenel.WriteSingleRegisterAsync(localHALLTanimaStartStopAdresi, DataType.Word, 0);
            if (dispatcherTimer.IsEnabled)
            {
                dispatcherTimer.Stop();
                DialogResult = false;
            }
            else
            {
                DialogResult = true;
            }

            this.Close();
        }
    }
}
