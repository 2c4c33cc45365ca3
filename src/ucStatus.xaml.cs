/*
 * Shows a drive's live status on a WPF page and sends run commands to it. A Background-priority
 * DispatcherTimer ticks every two seconds. While this control is the loaded active page, each tick
 * reads four device registers at once through csGenel: error, warning, status and input bits. Each
 * set bit becomes a list entry, a green ellipse or a checked toggle. Button handlers write
 * direction, speed, fault-clear and timeout-reset registers. A checkbox starts or stops a
 * heartbeat task that writes a timeout value every second, and the status poll also stops that
 * task when the remote bit is clear.
 */
namespace BRIRAVAN
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Windows.Shapes;

    /// <summary>
    /// ucStatus.xaml etkileşim mantığı
    /// </summary>
    public partial class ucStatus : System.Windows.Controls.UserControl
    {
        #region Variabls

        /// <summary>
        /// Parameter controls whose visibility EkraniGuncelle sets from the database; each entry
        /// carries an ID, an object type and the control itself in Nesne.
        /// </summary>
        readonly List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>();
        /// <summary>
        /// Polling timer, created once in the constructor; work1 stops it when the control is
        /// unloaded and UserControl_Loaded starts it again.
        /// </summary>
        DispatcherTimer SeriOku;
        /// <summary>
        /// State reported by SurekliOkuCalisiyorMu; only the two setters below change it, and
        /// starting or stopping SeriOku elsewhere leaves it as it is.
        /// </summary>
        SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;

        /// <summary>
        /// Backing view models for the error and warning list views; each successful poll clears
        /// and refills their lists.
        /// </summary>
        ErrorViewModel errorViewModel = new ErrorViewModel();
        WarningViewModel warningViewModel = new WarningViewModel();


        private readonly bool ucParametreCheckBox_UzaktanModEtkinlestir_CheckBoxUnCheckedDegeriGeldiKapat = false;
        private readonly decimal EnSonYazilanTimeOutSuresi;


        /// <summary>
        /// Both are static, so every ucStatus instance shares them: HeartbeatTime gates the write
        /// inside TimeoutCheck, and isHeartbeatRunning keeps a second loop from starting while one
        /// runs.
        /// </summary>
        private static bool HeartbeatTime;
        private static bool isHeartbeatRunning = false;
        /// <summary>
        /// Per-instance source that HeartbeatTimeout(true) cancels to end the heartbeat loop.
        /// </summary>
        private CancellationTokenSource _heartbeatCts;

        #endregion

        #region Constructor

        public ucStatus()
        {
            InitializeComponent();

            // The setting value "1" switches the labels to Turkish; any other value keeps the
            // texts from the XAML.
            if (BRIRAVAN.Properties.Settings.Default.Dil == "1")
            {
                StatusLabel.Content = "Durum";
                Statusgrp.Header = "DURUM";
                Parametersgrp.Header = "PARAMETRELER";
                Errorgrp.Header = "HATALAR";
                Warningsgrp.Header = "UYARILAR";
                inputsgrp.Header = "GİRİŞLER";
                rtustatusgrp.Header = "UZAKTAN KONTROL";
                forwardtextstatus.Text = " İLERİ";
                stoptextstatus.Text = " STOP";
                reversetextstatus.Text = " GERİ";
                regenerativetextstatus.Text = " REJENERATİF";
                faultouttextstatus.Text = " HATA ÇIKIŞI";
                outputrelaytextstatus.Text = " ÇIKIŞ RÖLESİ";
                holdingtorquetextstatus.Text = " TUTMA TORKU";
                remotetextstatus.Text = " UZAKTAN";

                Statesgrp.Header = "DURUMLAR";
                forwardtext2.Text = " İLERİ";
                stoptext2.Text = " STOP";
                reversetext2.Text = " GERİ";
                modetext2.Text = " MOD";
                externalfaulttext2.Text = "HARİCİ HATA";
                keytext2.Text = " ANAHTAR";
            }

            ErrorListView.DataContext = errorViewModel;
            WarningListView.DataContext = warningViewModel;

            if (SeriOku == null)
            {

                // Background priority lets ticks yield to input and rendering, since the timer
                // runs on the UI thread.
                SeriOku = new DispatcherTimer(DispatcherPriority.Background);

                // The timer does not wait for the async handler, so a poll that takes longer than
                // the interval can overlap the next tick.
                SeriOku.Tick += async (sender, args) =>
                {
                    await work1();
                };

                SeriOku.Interval = TimeSpan.FromMilliseconds(2000);
            }

            if (SeriOku.IsEnabled == false)
            {
                SeriOku.Start();
            }
        }
        #endregion


        private async Task work1()
        {
            // Polling runs only while this screen is the loaded active page. A dialog over it keeps
            // the timer; once the page is unloaded the first tick stops it, and UserControl_Loaded
            // starts it again.
            if (csGenel.AktifSayfa == this && IsLoaded)
            {
                // All four reads start before any is awaited, so they run concurrently; each
                // method handles its own read failure, so one failed register does not keep the
                // others from updating.
                var errorTask = TabControl_ErrorList_RegisterOkuAsync();
                var warningTask = TabControl_WarningList_RegisterOkuAsync();
                var statusTask = UpdateSystemStatusIndicatorsAsync();
                var inputTask = UpdateDeviceInputIndicatorsAsync();

                await Task.WhenAll(errorTask, warningTask, statusTask, inputTask);
            }
            else if (!IsLoaded)
            {
                if (SeriOku != null)
                {
                    if (SeriOku.IsEnabled)
                    {
                        SeriOku.Stop();
                    }
                }
            }
        }

        #region ucTabControl

        #region ErrorList Datagrid

        /// <summary>
        /// Reads the 64-bit error word at 40110 and rebuilds ErrorList from bits 0 to 17; higher
        /// bits have no message and are ignored. A failed read returns false and leaves the
        /// previous list on screen. Example: a value of 0x21 has bits 0 and 5 set, so the list
        /// shows the minimum bus voltage error and the motor temperature error.
        /// </summary>
        public async Task<bool> TabControl_ErrorList_RegisterOkuAsync()
        {
            ErrorViewModel viewModel = this.ErrorListView.DataContext as ErrorViewModel;

            var result = await csGenel.ReadSingleRegisterAsync(40110, DataType.DWord64);
            if (result.Success == false) { return false; }

            ulong stErrorValues = Convert.ToUInt64(result.Value);

            // ErrorList'i temizle
            Application.Current.Dispatcher.Invoke(() => viewModel.ErrorList.Clear());

            // Clear has already finished through the synchronous Invoke, so the adds queued by
            // CheckErrorFlag come after it, in bit order.
            CheckErrorFlag(viewModel, stErrorValues, 0, "MINIMUM BUS VOLTAGE ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 1, "HARDWARE CURRENT LIMIT LERROR");
            CheckErrorFlag(viewModel, stErrorValues, 2, "MAXIMUM BUS VOLTAGE ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 3, "PARAMETER OR MEMORY PROBLEM");
            CheckErrorFlag(viewModel, stErrorValues, 4, "BOARD TEMPERATURE ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 5, "MOTOR TEMPERATURE ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 6, "EXTERNAL FAULT ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 7, "KEY IN DISABLED ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 8, "FEEDBACK ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 9, "ENCODER ALIGNMENT DIRECTION ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 10, "ENCODER ALIGNMENT ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 11, "MOSFET TEMPERATURE ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 12, "BATTERY TEMPERATURE ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 13, "JAMMING ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 14, "SAFE STARTUP ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 15, "DIGITAL INPUT CONFIGURATION ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 16, "SAFE TORQUE OFF ERROR");
            CheckErrorFlag(viewModel, stErrorValues, 17, "SOFTWARE CURRENT LIMIT ERROR");

            return true;

        }
        private void CheckErrorFlag(ErrorViewModel viewModel, ulong errorFlags, int bitPosition, string errorMessage)
        {
            // The 1 is cast to ulong before the shift so the mask is 64 bits wide; bit 17, for
            // example, gives 0x20000.
            if ((errorFlags & ((ulong)1 << bitPosition)) != 0)
            {
                // InvokeAsync queues the add and returns without waiting for it.
                Application.Current.Dispatcher.InvokeAsync(() => viewModel.ErrorList.Add(errorMessage));
            }
        }

        #endregion

        #region WarningList Datagrid
        /// <summary>
        /// Same pattern as the error list, applied to the 16-bit warning word at 40094; only bit 0
        /// has a message, so any other set bit shows nothing.
        /// </summary>
        public async Task<bool> TabControl_WarningList_RegisterOkuAsync()
        {
            WarningViewModel viewModel = this.WarningListView.DataContext as WarningViewModel;

            var result = await csGenel.ReadSingleRegisterAsync(40094, DataType.Word);
            if (result.Success == false) { return false; }

            ushort stWarningValues = Convert.ToUInt16(result.Value);

            // WarningList'i temizle
            Application.Current.Dispatcher.Invoke(() => viewModel.WarningList.Clear());

            CheckWarningFlag(viewModel, stWarningValues, 0, "LOW SUPPLY VOLTAGE WARNING");

            return true;
        }
        private void CheckWarningFlag(WarningViewModel viewModel, ushort warningFlags, int bitPosition, string warningMessage)
        {
            // Belirtilen bit pozisyonunda 1 var mı kontrol et
            if ((warningFlags & (1 << bitPosition)) != 0)
            {
                Application.Current.Dispatcher.Invoke(() => viewModel.WarningList.Add(warningMessage));
            }
        }
        #endregion

        #region Device Status

        /// <summary>
        /// Reads the status word at 40057 and lights one ellipse per bit; bit 7 has no indicator.
        /// Example: 0x0105 sets bits 0, 2 and 8, so forward, stop and remote turn green and the
        /// rest stay transparent. A failed read blanks every indicator.
        /// </summary>
        public async Task UpdateSystemStatusIndicatorsAsync()
        {
            var result = await csGenel.ReadSingleRegisterAsync(40057, DataType.Word);
            if (result.Success)
            {
                ushort statusFlags = Convert.ToUInt16(result.Value);

                // Flags ve bit pozisyonlarına göre işlemleri basitleştirin
                SetIndicator(forwardIndicator, statusFlags, 0, Brushes.Green);
                SetIndicator(reverseIndicator, statusFlags, 1, Brushes.Green);
                SetIndicator(stopIndicator, statusFlags, 2, Brushes.Green);
                SetIndicator(regenerativeIndicator, statusFlags, 3, Brushes.Green);
                SetIndicator(outputRelayIndicator, statusFlags, 4, Brushes.Green);
                SetIndicator(holdingtorqueIndicator, statusFlags, 5, Brushes.Green);
                SetIndicator(faultOutIndicator, statusFlags, 6, Brushes.Green);
                SetIndicator(remoteIndicator, statusFlags, 8, Brushes.Green);

                // When remote bit 8 is clear (for example 0x0005), every poll unticks the RTU
                // checkbox and stops the heartbeat, whether or not it was running.
                if ((statusFlags & (1 << 8)) == 0)
                {
                    ucParametreCheckBox_StatusEtkinlestir_Rtu.CheckBoxSecim.IsChecked = false;
                    HeartbeatTime = false;
                    HeartbeatTimeout(true);
                }

            }
            else
            {
                ClearIndicators();
            }
        }


        private void SetIndicator(Ellipse indicator, ushort statusFlags, int position, Brush activeColor)
        {
            bool isActive = (statusFlags & (1 << position)) != 0;
            // An inactive bit is drawn Transparent, the same fill that ClearIndicators uses.
            indicator.Fill = isActive ? activeColor : Brushes.Transparent;
        }

        private void ClearIndicators()
        {
            forwardIndicator.Fill = Brushes.Transparent;
            reverseIndicator.Fill = Brushes.Transparent;
            stopIndicator.Fill = Brushes.Transparent;
            regenerativeIndicator.Fill = Brushes.Transparent;
            outputRelayIndicator.Fill = Brushes.Transparent;
            faultOutIndicator.Fill = Brushes.Transparent;
            holdingtorqueIndicator.Fill = Brushes.Transparent;
            remoteIndicator.Fill = Brushes.Transparent;
        }

        /// <summary>
        /// Reads the input word at 40031. Bits 4 to 9 drive the six toggles and bits 0 to 3 are not
        /// shown. Example: 0x0030 checks forward and stop only. A failed read unchecks all six.
        /// </summary>
        private async Task UpdateDeviceInputIndicatorsAsync()
        {
            var result = await csGenel.ReadSingleRegisterAsync(40031, DataType.Word);
            if (result.Success)
            {
                ushort statusFlags = Convert.ToUInt16(result.Value);

                UpdateToggleButton(switchforward, statusFlags, 4);
                UpdateToggleButton(switchstop, statusFlags, 5);
                UpdateToggleButton(switchreverse, statusFlags, 6);
                UpdateToggleButton(switchmode, statusFlags, 7);
                UpdateToggleButton(switchfault, statusFlags, 8);
                UpdateToggleButton(switchkey, statusFlags, 9);
            }
            else
            {
                DisableAllToggleButtons();
            }

        }

        private void DisableAllToggleButtons()
        {
            switchforward.IsChecked = false;
            switchstop.IsChecked = false;
            switchreverse.IsChecked = false;
            switchmode.IsChecked = false;
            switchfault.IsChecked = false;
            switchkey.IsChecked = false;
        }
        private void UpdateToggleButton(ToggleButton toggleButton, ushort statusFlags, int position)
        {
            bool isEnabled = (statusFlags & (1 << position)) != 0;
            toggleButton.IsChecked = isEnabled;
        }

        #endregion
        #endregion
        #region CanliOku

        public SeriPortOkumaDurumu SurekliOkuCalisiyorMu()
        {
            // Returns the stored flag only; it does not look at SeriOku.IsEnabled.
            return SeriOkuDurumu;
        }
        public void DegerleriSurekliOkuAc()
        {
            SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
        }
        public void DegerleriSurekliOkuKapat()
        {
            SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
        }
        public void TimerAciksaKapat()
        {
            // The timer is stopped only when the flag says polling is on. With the flag at its
            // initial Calismiyor this does nothing, even while SeriOku is ticking.
            if (SeriOkuDurumu != SeriPortOkumaDurumu.Calismiyor)
            {
                SeriOku.Stop();
            }
        }


        #endregion

        #region Ekran Parametre Kontrolleri
        #region ucParamtreOkuYazDecimal
        private void ucParametreOkuYazDecimal_UzaktanModZamanAsimi_Custom_CihazaDegerleriYazTetik(object sender, EventArgs e)
        {
        }

        #endregion
        #endregion

        #region Genel
        // Açılacak olan ekranın elemanlarının görünürlüğünü güncelleyen fonksiyon
        public async void EkraniGuncelle()
        {
            // Collects the IDs of the controls made visible, each prefixed by a comma; visible IDs
            // 12 and 15 give ",12,15".
            string strEkranElemanlariTumGrup = "";

            for (int i = 0; i < EkranParametreListesi.Count; i++)
            {
                // Half-radial gauges keep their current visibility, and so do entries whose ID is
                // 0 or negative.
                if (EkranParametreListesi[i].ParametreNesneTuru != ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    int intTabloParametreId = EkranParametreListesi[i].ID;

                    if (intTabloParametreId > 0)
                    {
                        // Reads the Secim column of the device-parameter match row for the current
                        // drive. IFNULL turns a null column into 0, and a null result from the
                        // call is also treated as 0 below.
                        object varDbSonuc = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme]" +
                                                        " WHERE [CihazId] = " + csGenel.SurucuId.ToString() +
                                                        " AND [ParametreId] = " + intTabloParametreId.ToString(),
                                                        "Secim");
                        if (varDbSonuc == null) { varDbSonuc = 0; }
                        // Only the exact text "1" makes the control visible; any other value
                        // collapses it.
                        bool gorunurMu = varDbSonuc.ToString() == "1";

                        // Nesne must hold a UserControl or this cast throws.
                        UserControl cntrl = (UserControl)EkranParametreListesi[i].Nesne;
                        if (gorunurMu)
                        {
                            cntrl.Visibility = Visibility.Visible;

                            strEkranElemanlariTumGrup += "," + intTabloParametreId.ToString();
                        }
                        else
                        {
                            cntrl.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }
        #endregion

        #region Methodlar
        /// <summary>
        /// Runs on every load, so visibility is refreshed and polling resumes after work1 stopped
        /// the timer on unload.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Ekranı açılacak parametre grubu ile uyumlu hale getirir
            EkraniGuncelle();

            SeriOku.Start();
        }

        #region ButtonEvets

        private async void Btn_Geri_Click(object sender, RoutedEventArgs e)
        {

            // Each direction button zeroes the other two command registers before writing 10 to
            // its own. The writes are awaited in turn, so two directions are never set together:
            // reverse uses 41007, stop 41006 and forward 41005. Write results are not checked, so
            // a failed write does not prevent the following ones. The speed is sent after the
            // direction.
            await csGenel.WriteSingleRegisterAsync(41005, DataType.Word, 0);
            await csGenel.WriteSingleRegisterAsync(41006, DataType.Word, 0);
            await csGenel.WriteSingleRegisterAsync(41007, DataType.Word, 10);
            await SendSpeedToDevice();
        }

        private async void Btn_Durdur_Click(object sender, RoutedEventArgs e)
        {

            // Stop clears 41005 and 41007 before setting 41006.
            await csGenel.WriteSingleRegisterAsync(41005, DataType.Word, 0);
            await csGenel.WriteSingleRegisterAsync(41007, DataType.Word, 0);
            await csGenel.WriteSingleRegisterAsync(41006, DataType.Word, 10);
            await SendSpeedToDevice();
        }

        private async void Btn_Ileri_Click(object sender, RoutedEventArgs e)
        {

            // Forward clears 41007 and 41006 before setting 41005.
            await csGenel.WriteSingleRegisterAsync(41007, DataType.Word, 0);
            await csGenel.WriteSingleRegisterAsync(41006, DataType.Word, 0);
            await csGenel.WriteSingleRegisterAsync(41005, DataType.Word, 10);
            await SendSpeedToDevice();

        }

        private async Task SendSpeedToDevice()
        {
            // Divides the shown value by the control's scaling and truncates toward zero. Example:
            // 12.7 with a scaling of 0.5 gives 25.4, which is written as 25.
            int SpeedValue = (int)(ucParametreSpeedLevel_Control.Custom_Double / ucParametreSpeedLevel_Control.Custom_Scaling);
            await csGenel.WriteSingleRegisterAsync(ucParametreSpeedLevel_Control.Custom_Address, ucParametreSpeedLevel_Control.Custom_ParametreDataType, SpeedValue);
        }

        #endregion

        #region ucCheckbox/ucbutton
        /// <summary>
        /// Returns false when either the read or the write fails. When bit 9 is already 0, nothing
        /// is written and the method returns true.
        /// </summary>
        private async Task<bool> TimeoutHatasiniKapat()
        {
            OperationResult result = await csGenel.ReadSingleRegisterAsync(40030, DataType.Word);
            if (result.Success == false) { return false; }

            string value = csGenel.DataTypeValueToBinary(DataType.Word, result.Value);
            // The 16-bit register is shown as a binary string and padded to at least 10
            // characters. value[bit] is bit 9, counted from the right whatever the string length;
            // only that character is cleared and the rest are written back unchanged.
            value = value.PadLeft(10, '0');
            int bit = value.Length - 10;

            if (value[bit] == '1')
            {
                // Example: 0x0201 becomes "0000001000000001", so bit is 6; that character is '1',
                // and the write sends 0x0001.
                value = value.Substring(0, bit) + "0" + value.Substring(bit + 1);

                int Value = Convert.ToInt32(value, 2);

                var writeResult = await csGenel.WriteSingleRegisterAsync(40030, DataType.Word, Value);

                if (writeResult.Success == false)
                { return false; }

            }

            return true;

        }

        private void ucParametreCheckBox_UzaktanDijitalGirisEtkinlestir_CheckBoxChanged(object sender, EventArgs e)
        {

        }

        private void ucParametreCheckBox_DijitalInputHold_CheckBoxChanged(object sender, EventArgs e)
        {

        }

        private void ucParametreCheckBox_UzaktanAnalogGirisEtkinlestir_CheckBoxChanged(object sender, EventArgs e)
        {

        }

        private void UcParametreSpeedLevel_ControlChanged(object sender, EventArgs e)
        {

        }

        private void ucParametreButton_TimeOutResetle_Custom_ButtonOzellestir(object sender, EventArgs e)
        {
            // The returned result is discarded, so a failure is not reported to the user.
            _ = TimeoutHatasiniKapat();
        }



        private async void ucParametreButton_HataTemizle_Custom_ButtonOzellestir(object sender, EventArgs e)
        {
            // Writes 1 to 41012 once; this code never writes it back to 0.
            await csGenel.WriteSingleRegisterAsync(41012, DataType.Word, 1);
        }

        private void ucParametreCheckBoxStatus_Etkinlestir_Rtu_CheckBoxChanged(object sender, EventArgs e)
        {
            // IsChecked is nullable, so only true starts the heartbeat; false or null stops it.
            if (ucParametreCheckBox_StatusEtkinlestir_Rtu.CheckBoxSecim.IsChecked == true)
            {
                HeartbeatTime = true;
                HeartbeatTimeout(false);
            }
            else
            {
                HeartbeatTime = false;
                HeartbeatTimeout(true);
            }

        }

        /// <summary>
        /// Heartbeat value written to 41001. HeartbeatTimeout resets it to 3000 on every call and
        /// the setter is private, so it stays 3000 within this class.
        /// </summary>
        double setTimeoutValue = 3000;

        public double SetTimeoutValue
        {
            get => setTimeoutValue;
            private set => setTimeoutValue = value;
        }

        /// <summary>
        /// An argument of false starts the heartbeat and true stops it. A cancelled
        /// CancellationTokenSource cannot be reused, so a new one replaces it. Because
        /// isHeartbeatRunning is static, only one loop runs across all instances; a start request
        /// while a loop is running only replaces the source if needed.
        /// </summary>
        public void HeartbeatTimeout(bool notReadOtherPage)
        {
            setTimeoutValue = 3000;

            if (!notReadOtherPage)
            {
                if (_heartbeatCts == null || _heartbeatCts.IsCancellationRequested)
                {
                    _heartbeatCts = new CancellationTokenSource();
                }

                if (!isHeartbeatRunning)
                {
                    isHeartbeatRunning = true;

                    // The lambda reads _heartbeatCts when it runs, so the loop watches whichever
                    // source is current at that moment.
                    Task.Factory.StartNew(
                        () => TimeoutCheck(_heartbeatCts.Token),
                        _heartbeatCts.Token,
                        TaskCreationOptions.LongRunning,
                        TaskScheduler.Default);
                }
            }
            else
            {
                // Clearing the flag ends the loop at its next check; Cancel also cuts short the
                // current one-second Delay.
                isHeartbeatRunning = false;
                _heartbeatCts?.Cancel();
            }
        }


        /// <summary>
        /// Writes setTimeoutValue to 41001 as a DWord once per second while HeartbeatTime is true.
        /// When it is false, the loop keeps running but writes nothing. Cancellation during
        /// Task.Delay ends the task with a TaskCanceledException instead of a normal exit.
        /// </summary>
        private async Task TimeoutCheck(CancellationToken token)
        {
            while (isHeartbeatRunning && !token.IsCancellationRequested)
            {
                if (HeartbeatTime)
                {
                    await csGenel.WriteSingleRegisterAsync(41001, DataType.DWord, setTimeoutValue);
                }
                await Task.Delay(1000, token);
            }
        }

        #endregion

        #endregion
    }
}
