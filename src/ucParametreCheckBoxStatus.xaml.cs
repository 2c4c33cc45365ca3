/*
 * A WPF user control that links one checkbox to one device register. Checking or unchecking the
 * box writes Custom_TrueDeger or Custom_FalseDeger to Custom_Address through csGenel. After a
 * successful write, a one-second timer reads the register back and sets the box to match. While
 * the code itself changes IsChecked, the bool_YaziKapat flag blocks the write handlers, so read
 * results are not sent back to the device. CheckBoxSecimDurumu mirrors the box state and raises
 * its own before, after and changed events.
 */
using System;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;


using System.ComponentModel;
using System.Threading;

using System.Drawing;
using Color = System.Windows.Media.Color;
using Brushes = System.Windows.Media.Brushes;
using Label = System.Windows.Controls.Label;
using System.Threading.Tasks;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Timers;
using Application = System.Windows.Application;

namespace BRIRAVAN
{
    /// <summary>
    /// It checks status parameter. 
    /// </summary>
    public partial class ucParametreCheckBoxStatus : UserControl
    {
        public event EventHandler ReadHataOlayi;
        public event EventHandler WriteHataOlayi;
        public event EventHandler CheckBoxDurumuFrontChecked;
        public event EventHandler CheckBoxDurumuBackChecked;
        public event RoutedEventHandler CheckBoxFrontChecked;
        public event EventHandler CheckBoxBackChecked;
        public event EventHandler CheckBoxUnCheckedDegeriGeldi;
        public event EventHandler CheckBoxChanged;
        public event EventHandler CheckBoxDurumuChanged;

        public int Custom_YazilacakDeger { get; set; } = 0;
        private readonly System.Timers.Timer okumaTimer;
        /// <summary>
        /// Stopping and then starting restarts the one-second countdown. After several quick
        /// clicks, only one read runs, one second after the last successful write.
        /// </summary>
        private void OkumayiBaslatTimer()
        {
            if (okumaTimer.Enabled)
            {
                okumaTimer.Stop();
            }
            okumaTimer.Start();
        }
        /// <summary>
        /// This runs on a thread-pool thread. Setting Enabled to false makes the auto-resetting
        /// timer fire only once per start. The read then uses Dispatcher.Invoke to touch the UI.
        /// </summary>
        private async void OnTimedEvent(System.Object sender, System.Timers.ElapsedEventArgs e)
        {
            okumaTimer.Enabled = false;



            await Custom_CihazDegeriOkuAsync();

        }
        private readonly DispatcherTimer _dispatcherTimer;

        /// <summary>
        /// Setting CheckBoxSecimDurumu to false here raises no events, because the backing field
        /// already starts as false and the setter returns early.
        /// </summary>
        public ucParametreCheckBoxStatus()
        {
            InitializeComponent();

            LabelAciklama.Content = "Enable";

            // When the language setting is "1", the label shows Turkish text; otherwise it keeps
            // the English text.
            if (Properties.Settings.Default.Dil == "1")
            {
                LabelAciklama.Content = "Etkinleştir";
            }

            CheckBoxSecimDurumu = false;

            // The interval is 1000 ms. The timer is only started by OkumayiBaslatTimer, so it does
            // not run until the first write.
            okumaTimer = new System.Timers.Timer(1000);
            okumaTimer.Elapsed += OnTimedEvent;
        }

        private bool bool_YaziKapat;
        private bool bool_OkumaIslemi;

        /// <summary>
        /// CheckBox yazacığı parametrenin yazılma işleminden sonra okumanın aktifliğini kapatmak için kullanılır
        /// </summary>
        public bool Custom_YazmaSonrasiOkumayaiKapat { get; set; }

        [Category("Ek Özellikler")]
        public string Custom_Index
        {
            get { return Label_ParemetreAdi.Content.ToString(); }
            set { Label_ParemetreAdi.Content = value; }
        }

        // Create DependencyProperty as a backing store for Custom_Aciklama
        public static readonly DependencyProperty Custom_AciklamaProperty =
            DependencyProperty.Register("Custom_Aciklama",
                                        typeof(string),
                                        typeof(ucParametreCheckBoxStatus),
                                        new FrameworkPropertyMetadata("Aciklama"));

        [Category("Ek Özellikler")]
        [DefaultValue("Aciklama")]
        public string Custom_Aciklama
        {
            get { return (string)GetValue(Custom_AciklamaProperty); }
            set { SetValue(Custom_AciklamaProperty, value); }
        }

        private int Custom_Address_ = 0;
        /// <summary>
        /// Değerin okunacağı adresi.
        /// </summary>
        [Description("Değerin okunacağı adresi")]
        [Category("Ek Özellikler")]
        public int Custom_Address
        {
            get { return Custom_Address_; }
            set { Custom_Address_ = value; }
        }

        private DataType Custom_ParametreDataType_ = 0;
        /// <summary>
        /// Değerin okunacağı adresin büyüklüğü
        /// </summary>
        [Description("Değerin okunacağı adresin büyüklüğü")]
        [Category("Ek Özellikler")]
        public DataType Custom_ParametreDataType
        {
            get { return Custom_ParametreDataType_; }
            set { Custom_ParametreDataType_ = value; }
        }
        public int Custom_TrueDeger { get; set; } = 0;
        public int Custom_FalseDeger { get; set; } = 0;

        public bool Single_Coil_True_Value { get; set; } = false; 
        public bool Single_Coil_False_Value { get; set; } = false; 
        







        /// <summary>
        /// Setting this to a new value raises CheckBoxDurumuFrontChecked, then (unless
        /// bool_OkumaIslemi is set) moves the box, then raises CheckBoxDurumuBackChecked and
        /// CheckBoxDurumuChanged. Setting the current value raises no events.
        /// </summary>
        public bool CheckBoxSecimDurumu
        {
            get
            {
                return _CheckBoxSecimDurumu;
            }
            set
            {
                if (_CheckBoxSecimDurumu == value)
                    return;

                CheckBoxDurumuFrontChecked?.Invoke(this, null);

                _CheckBoxSecimDurumu = value;

                if (!bool_OkumaIslemi)
                {
                    // The write handlers are enabled while the box is set. If a caller outside a
                    // read changes this property and the box moves, the Checked or Unchecked
                    // handler writes the matching value to the device.
                    bool yaziKapat = bool_YaziKapat;
                    if (value == true)
                    {
                        bool_YaziKapat = false;
                        Dispatcher.Invoke(() => CheckBoxSecim.IsChecked = true);
                        bool_YaziKapat = yaziKapat;
                    }
                    else
                    {
                        // Same as above for the false state; afterwards the flag is back to what
                        // it was, so a later click still writes.
                        bool_YaziKapat = false;
                        Dispatcher.Invoke(() => CheckBoxSecim.IsChecked = false);
                        bool_YaziKapat = yaziKapat;
                    }
                }
                CheckBoxDurumuBackChecked?.Invoke(this, null);

                CheckBoxDurumuChanged?.Invoke(this, null);
            }
        }
        /// <summary>
        /// Returns false on a failed read or an exception, and true otherwise, even when the value
        /// matched neither state.
        /// </summary>
        public async Task<bool> Custom_CihazDegeriOkuAsync()
        {
            try
            {
                // The data type decides how large a value is read from the address.
                var result = await csGenel.ReadSingleRegisterAsync(Custom_Address, Custom_ParametreDataType);

                if (!result.Success)
                {
                    ReadHataOlayi?.Invoke(this, null);
                    return false;
                }

                // The true value is tested first. With the defaults (true and false values both
                // 0), a read of 0 always checks the box. With true=1 and false=0, a read of 5
                // leaves the box and the property unchanged.
                Dispatcher.Invoke(() =>
                {
                    if (Convert.ToInt16(result.Value) == Custom_TrueDeger)
                    {
                        // Writes stay blocked while IsChecked is set, so the value just read is
                        // not written back. The property setter then finds the box already in
                        // place, so it raises its events without moving the box again.
                        bool_YaziKapat = true;
                        CheckBoxSecim.IsChecked = true;
                        CheckBoxSecimDurumu = true;
                        bool_YaziKapat = false;


                    }
                    else if (Convert.ToInt16(result.Value) == Custom_FalseDeger)
                    {
                        bool_YaziKapat = true;
                        CheckBoxSecim.IsChecked = false;
                        CheckBoxSecimDurumu = false;
                        bool_YaziKapat = false;


                        // This event is raised only for a value that matches the false state,
                        // never for the true state.
                        CheckBoxUnCheckedDegeriGeldi?.Invoke(this, null);

                    }
                });




                return true;
            }
            catch (Exception ex)
            {
                // An exception is reported to the main window on the UI thread. It does not raise
                // ReadHataOlayi, so subscribers to that event are not told about it.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    wAnaSayfa.CatchErrorStatus(ex.ToString(),false);
                });
                return false;
            }
        }
        /// <summary>
        /// Runs only for user-driven changes; reads and UnCheckBox set bool_YaziKapat first. A
        /// CheckBoxFrontChecked subscriber can cancel the write by unchecking the box. That uncheck
        /// also triggers the Unchecked handler, which writes Custom_FalseDeger.
        /// </summary>
        private async void CheckBoxSecim_Checked(object sender, RoutedEventArgs e)
        {

            // read yapınca olmaması için
            if (bool_YaziKapat == false)
            {
                if (CheckBoxFrontChecked != null)
                {
                    CheckBoxFrontChecked(this, e);


                    if (CheckBoxSecim.IsChecked == false)
                    {
                        return;
                    }
                }

                // The write is awaited, so the change events and the read-back timer only follow a
                // write that succeeded.
                var result = await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, Custom_TrueDeger);
                if (!result.Success)
                {
                    WriteHataOlayi?.Invoke(this, null);
                    return;
                }

                CheckBoxBackChecked?.Invoke(this, e);
                CheckBoxChanged?.Invoke(this, e);

                // Readback can be turned off. The box then keeps the user's choice, even if the
                // device stores something else.
                if (!Custom_YazmaSonrasiOkumayaiKapat)
                {
                    OkumayiBaslatTimer();

                }





            }
        }
        /// <summary>
        /// Unlike the Checked handler, this has no pre-write event and raises only CheckBoxChanged,
        /// with null event args.
        /// </summary>
        private async void CheckBoxSecim_Unchecked(object sender, RoutedEventArgs e)
        {
            // read yapınca olmaması için
            if (bool_YaziKapat == false)
            {

                var result = await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, Custom_FalseDeger);
                if (!result.Success)
                {
                    WriteHataOlayi?.Invoke(this, null);
                    return;
                }

                CheckBoxChanged?.Invoke(this, null);

                if (!Custom_YazmaSonrasiOkumayaiKapat)
                {
                    OkumayiBaslatTimer();

                }
            }


        }
        /// <summary>
        /// Unchecks the box without writing to the device. It sets the backing field directly, so
        /// no CheckBoxSecimDurumu events are raised. It also turns post-write readback back on.
        /// </summary>
        public void UnCheckBox()
        {
            bool_YaziKapat = true;
            CheckBoxSecim.IsChecked = false;
            bool_YaziKapat = false;
            _CheckBoxSecimDurumu = false;
            Custom_YazmaSonrasiOkumayaiKapat = false;
        }

        private bool _CheckBoxSecimDurumu;








    }
}
