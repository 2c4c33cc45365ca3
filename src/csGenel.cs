/*
 * Shared static state and helpers for talking to a Modbus device and keeping the main window's
 * status display in step with it. Settings are read from and written to row 1 of the settings
 * table through DB, and translated text is looked up by code. Register methods take a holding
 * register number and subtract FirstHoldingRegister to get the zero-based protocol address. They
 * size each transfer with DataTypeToQuantity and decode it with the EasyModbus conversion helpers.
 * The async read, write and coil methods wait on one semaphore, so those three never run their
 * transfers at once. Successful transfers add RX/TX lines to GelenGidenAnaVeriListesi while
 * VeriAkisLogGosterimDurumu is set, and the async register methods also recolor ConnectImage and
 * switch the blinking LED between green and red.
 */
using EasyModbus;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BRIRAVAN
{
    class csGenel
    {
        /// <summary>
        /// Client used by every read and write below; this class never creates it, so it must be
        /// built and configured before ComportAc or any transfer runs.
        /// </summary>
        public static ModbusClient Modbus;

        public static int GenelDegerOkuSleepSuresi = 1;
        public static int GenelDegerOkuAraligiSleepSuresi = 1;
        public static int GenelDegerYazmaAraligiSleepSuresi = 1;

        // Thread durumları bilgisi için
        public static readonly System.Threading.ThreadPriority GenelDegerOkuThreadPriority = System.Threading.ThreadPriority.Highest;
        public static readonly System.Threading.ThreadPriority GenelScopeThreadPriority = System.Threading.ThreadPriority.Highest;
        public static readonly System.Threading.ThreadPriority GenelTabControlThreadPriority = System.Threading.ThreadPriority.Highest;

        /// <summary>
        /// Typed as object because it holds either the UserControl placed by IcerigiAc or the
        /// Window shown by WindowShowDialogAc.
        /// </summary>
        public static object AktifSayfa;


        //Driver Bilgileri
        public enum DriverProductModel: int
        {
            /// <summary>
            /// The members carry explicit values, so an int cast maps by number, not by declaration
            /// order; 517 is the last member even though it is listed after 516.
            /// </summary>
            TULPAR_100 = 512,
            TULPAR_200 = 513,
            TULPAR_250 = 514,
            TULPAR_275 = 515,
            TULPAR_300 = 516,
            TULPAR_150 = 517
        }

        public static int SurucuId = 0;
        public static string SurucuAdi = "";

        /// <summary>
        /// Ayarlar Tablosunda Kayıtlı Ayarları Yükler
        /// </summary>
        /// <returns></returns>
        public static object AyarlariYukle(AyarAlani KolonAdi)
        {
            // The column name is the enum member's name via ToString, so each AyarAlani member
            // must match a column of T_Ayarlar exactly. Only row 1 is read, and the same name is
            // passed to DB.GetValue to pick the result column.
            return DB.GetValue("SELECT [" + KolonAdi.ToString() + "] FROM [T_Ayarlar] WHERE [rowid] = 1", KolonAdi.ToString());
        }

        /// <summary>
        /// Ayarlar Tablosundaki KolonAdi'na Deger'i Yazar
        /// </summary>
        /// <returns></returns>
        public static void AyarlariKaydet(AyarAlani KolonAdi, object Deger)
        {
            // The column name is spliced into the SQL text and also used as the parameter name, so
            // @Name in the statement and the parameter added below refer to the same slot.
            System.Data.SQLite.SQLiteCommand komut = new System.Data.SQLite.SQLiteCommand("UPDATE [T_Ayarlar] SET [" + KolonAdi.ToString() + "] = @" + KolonAdi.ToString() + " WHERE [rowid] = 1");
            // The match is by exact runtime type, so only the listed types get a parameter; a
            // boxed long, for example, passes all three branches, and a null Deger throws at
            // GetType before the command runs.
            if (Deger.GetType() == typeof(string))
            {
                komut.Parameters.Add(KolonAdi.ToString(), System.Data.DbType.String);
                komut.Parameters[KolonAdi.ToString()].Value = Deger;
            }
            else if (Deger.GetType() == typeof(int) || Deger.GetType() == typeof(UInt32) || Deger.GetType() == typeof(byte) || Deger.GetType() == typeof(Int16) || Deger.GetType() == typeof(UInt16))
            {
                // Integer types of 32 bits or fewer are all declared as Int32 for the column.
                komut.Parameters.Add(KolonAdi.ToString(), System.Data.DbType.Int32);
                komut.Parameters[KolonAdi.ToString()].Value = Deger;
            }
            else if (Deger.GetType() == typeof(bool))
            {
                komut.Parameters.Add(KolonAdi.ToString(), System.Data.DbType.Int32);
                // Booleans are stored as 1 or 0: Deger.ToString() gives True or False, bool.Parse
                // reads that back, and true becomes 1.
                komut.Parameters[KolonAdi.ToString()].Value = (bool.Parse(Deger.ToString()) ? 1 : 0);
            }

            DB.ExecuteNonQuery(komut);
        }


        /// <summary>
        /// Akıllı Modbus Port Açıcı (Gerçek COM veya Sanal Port tespit eder)
        /// </summary>
        public static bool ComportAc(bool SanalPort)
        {



            // Gerçek COM port ise bağlan
            if (SanalPort == false)
            {
                // For a real port a failed Connect is swallowed and only recorded as Kapali; the
                // final result is then taken from Modbus.Connected below.
                try
                {
                    Modbus.Connect();
                    // Set to ComPort only when Connect returned without throwing.
                    MevcutComPortDurumu = ComPortDurumu.ComPort;
                }
                catch (Exception)
                {
                    MevcutComPortDurumu = ComPortDurumu.Kapali;
                }
            }



            if (VeriAkisLogGosterimDurumu)
            {
                // The log timer starts whether or not the connection succeeded, as long as logging
                // is turned on.
                DispatcherTimer_VeriAkisiLogGosterm.Start();
            }


            // Sanal port veya başarılı bağlantı
            if (SanalPort || Modbus.Connected)
            {
                // InvokeAsync queues the status clear on the UI thread without waiting, so the
                // return value below does not depend on it.
                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    wAnaSayfa.CatchErrorStatus("", false);
                }));
            }

            // A virtual port counts as open without any connection; for a real port the client's
            // own Connected flag decides, so a failed Connect returns false.
            return SanalPort || Modbus.Connected;
        }

        /// <summary>
        /// Modbus bağlantısını kapatır (Sanal/Gerçek port farkı gözetmeksizin)
        /// </summary>
        public static bool ComportKapat()
        {
            // The timer is stopped and the state is marked Kapali before Disconnect runs, so the
            // status already reads closed even if Disconnect throws.
            try
            {
                DispatcherTimer_VeriAkisiLogGosterm.Stop();
                MevcutComPortDurumu = ComPortDurumu.Kapali;
                // Gerçek COM port ise bağlantıyı kes
                Modbus.Disconnect();

                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    wAnaSayfa.CatchErrorStatus("", false);
                }));

                // Returns the connection flag read after disconnecting, so false means the port is
                // closed.
                return Modbus.Connected;
            }
            catch (Exception Hata)
            {
                // On failure the exception text is shown with the error flag true, and the current
                // Connected value is still returned for the caller to check.
                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    wAnaSayfa.CatchErrorStatus(Hata.Message, true);
                }));
                return Modbus.Connected;
            }
        }


        /// <summary>
        /// Grid İçeriğine Bir UserControl Yerleştirir
        ///  </summary>
        /// Aynı zamanda formun türüne bakarak AktifSayfa'yı değiştirir
        /// <returns></returns>
        public static void
            IcerigiAc(Grid grid, UserControl usercontrol)
        {
            // Previous content is cleared first, so the grid ends up holding only the new control;
            // both branches end with the same Add.
            if (grid.Children.Count > 0)
            {
                grid.Children.Clear();
                grid.Children.Add(usercontrol);
            }
            else
            {
                grid.Children.Add(usercontrol);
            }
            // AktifSayfa follows the displayed control, so it points at the page now on screen.
            AktifSayfa = usercontrol;
        }

        /// <summary>
        /// Grid İçeriğindeki UserControl u Siler
        /// </summary>
        /// <returns></returns>
        public static void IcerigiSil(Grid grid)
        {
            // Only the grid is cleared; AktifSayfa keeps pointing at the removed control.
            grid.Children.Clear();
        }

        /// <summary>
        /// Pop-Up Form Açar ve eğer ikinci parametre 'TRUE' ise form kapanınca 'AktifSayfa' Değeri Eski Haline Getirilir
        /// </summary>
        /// <param name="WindowControl">Pop-Up Form Değişkeni</param>
        /// <param name="AktifSayfaEskiHalineGetir">Eski Ana Ekrana Tekrar Dönüş</param>
        public static void WindowShowDialogAc(System.Windows.Window WindowControl, bool AktifSayfaEskiHalineGetir)
        {
            // The old value is saved only when restoring was requested; otherwise EskiAktifSayfa
            // stays null and is never used.
            object EskiAktifSayfa = null;
            if (AktifSayfaEskiHalineGetir)
            {
                EskiAktifSayfa = AktifSayfa;
            }
            AktifSayfa = WindowControl;
            // ShowDialog blocks until the window closes, so AktifSayfa points at the dialog for
            // its whole lifetime and is restored only afterward.
            WindowControl.ShowDialog();
            if (AktifSayfaEskiHalineGetir)
            {
                // When restoring was not requested, AktifSayfa is left pointing at the closed
                // window after return.
                AktifSayfa = EskiAktifSayfa;
            }
        }

        /// <summary>
        /// Veritabanında int olarak tanımlanan Veri Tipi değerini enum türünde döndürür
        /// </summary>
        /// <param name="TipId"></param>
        /// <returns></returns>
        public static DataType IntToDataType(int TipId)
        {
            // Maps stored ids 0 through 5 in order onto the six numeric types; any other id, such
            // as 6 or -1, gives DataType.Bos instead of throwing.
            switch (TipId)
            {
                case 0:
                    return DataType.Short;
                case 1:
                    return DataType.Word;
                case 2:
                    return DataType.Long;
                case 3:
                    return DataType.DWord;
                case 4:
                    return DataType.Long64;
                case 5:
                    return DataType.DWord64;
                default:
                    return DataType.Bos;
            }
        }

        /// <summary>
        /// Bit Düzeyinde String değerleri tutuyorsa ve gerekli inceleme yapılacaksa kullanılır.
        /// DataType Tipine Göre String Bit Cinsinden (Başında 0 yok) Binary Formatında Döndürür
        /// </summary>
        /// <param name="Tip"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static string DataTypeValueToBinary(DataType Tip, object Value)
        {
            // Convert.ToString with base 2 prints no leading zeros and uses two's complement for
            // negatives, so Short -1 gives sixteen 1s and Word 5 gives 101. Long64, DWord64 and
            // Bos all return an empty string.
            switch (Tip)
            {
                case DataType.Short:
                    // Convert.ToInt16 throws OverflowException when Value is outside the type's
                    // range, for example 40000 as Short.
                    return Convert.ToString(Convert.ToInt16(Value), 2);
                case DataType.Word:
                    return Convert.ToString(Convert.ToUInt16(Value), 2);
                case DataType.Long:
                    return Convert.ToString(Convert.ToInt32(Value), 2);
                case DataType.DWord:
                    return Convert.ToString(Convert.ToUInt32(Value), 2);
                default:
                    return "";
            }
        }

        /// <summary>
        /// DataType Tipine Göre Girilen Format String'ine Göre Çıktı Versiyonu Döndürür
        /// </summary>
        /// <returns></returns>
        public static string DataTypeValueToString(DataType Tip, object Value, string Format)
        {
            // Value is first converted to the exact width of the type and then formatted with the
            // numeric format string; for example Word 255 with X4 gives 00FF. An out-of-range
            // value throws OverflowException during the conversion.
            switch (Tip)
            {
                case DataType.Short:
                    return Convert.ToInt16(Value).ToString(Format);
                case DataType.Word:
                    return Convert.ToUInt16(Value).ToString(Format);
                case DataType.Long:
                    return Convert.ToInt32(Value).ToString(Format);
                case DataType.DWord:
                    return Convert.ToUInt32(Value).ToString(Format);
                case DataType.Long64:
                    return Convert.ToInt64(Value).ToString(Format);
                case DataType.DWord64:
                    return Convert.ToUInt64(Value).ToString(Format);
                default:
                    return "";
            }
        }

        /// <summary>
        /// Okunacak Değişken Tipine göre Okuma/Yazma miktarını verir
        /// </summary>
        /// <param name="Tip"></param>
        /// <returns></returns>
        public static int DataTypeToQuantity(DataType Tip)
        {
            // Returns how many 16-bit holding registers the type occupies: 1 for 16-bit types, 2
            // for 32-bit and 4 for 64-bit. Bos and any other value give 0.
            switch (Tip)
            {
                case DataType.Short:
                    return 1;
                case DataType.Word:
                    return 1;
                case DataType.Long:
                    return 2;
                case DataType.DWord:
                    return 2;
                case DataType.Long64:
                    return 4;
                case DataType.DWord64:
                    return 4;
                default:
                    return 0;
            }
        }



        /// <summary>
        /// This register number maps to protocol address 0, and every holding register method
        /// subtracts it; for example 40010 becomes 9.
        /// </summary>
        public static int FirstHoldingRegister = 40001; // Default 40001

        // Thread-safe control for Write operations only
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        // Asynchronous single register read
        public static async Task<OperationResult> ReadSingleRegisterAsync(int address, DataType parametreDataType)
        {
            // Waits on the semaphore shared with WriteSingleRegisterAsync and
            // WriteSingleCoilAsync, so this read never overlaps one of their transfers.
            await _semaphore.WaitAsync();
            // Converts the register number to a zero-based address, for example 40005 - 40001 = 4.
            int newAddress = address - FirstHoldingRegister;
            object value = null;
            string valueHexCode = "0";

            try
            {
                // The blocking read runs on a thread-pool thread. value and valueHexCode are
                // captured and filled there, then read after the await completes.
                await Task.Run(() =>
                {
                    switch (parametreDataType)
                    {
                        case DataType.Short:
                            // DataTypeToQuantity decides how many registers are fetched (1 here, 2
                            // for Long and DWord, 4 for the 64-bit types), and the matching
                            // Convert helper joins them into one number.
                            value = ModbusClient.ConvertRegistersToInt16(Modbus.ReadHoldingRegisters(newAddress, DataTypeToQuantity(parametreDataType)));
                            // Hex text uses the type's own width, so Short -1 logs as FFFF while
                            // Long -1 logs as FFFFFFFF.
                            valueHexCode = ((Int16)value).ToString("X");
                            break;
                        case DataType.Word:
                            value = ModbusClient.ConvertRegistersToUInt16(Modbus.ReadHoldingRegisters(newAddress, DataTypeToQuantity(parametreDataType)));
                            valueHexCode = ((UInt16)value).ToString("X");
                            break;
                        case DataType.Long:
                            value = ModbusClient.ConvertRegistersToInt(Modbus.ReadHoldingRegisters(newAddress, DataTypeToQuantity(parametreDataType)));
                            valueHexCode = ((Int32)value).ToString("X");
                            break;
                        case DataType.DWord:
                            value = ModbusClient.ConvertRegistersToUInt(Modbus.ReadHoldingRegisters(newAddress, DataTypeToQuantity(parametreDataType)));
                            valueHexCode = ((UInt32)value).ToString("X");
                            break;
                        case DataType.Long64:
                            value = ModbusClient.ConvertRegistersToLong(Modbus.ReadHoldingRegisters(newAddress, DataTypeToQuantity(parametreDataType)));
                            valueHexCode = ((Int64)value).ToString("X");
                            break;
                        case DataType.DWord64:
                            value = ModbusClient.ConvertRegistersToULong(Modbus.ReadHoldingRegisters(newAddress, DataTypeToQuantity(parametreDataType)));
                            valueHexCode = ((UInt64)value).ToString("X");
                            break;
                        default:
                            // An unsupported type throws inside the task and reaches the catch
                            // below like a transport error, so it also turns the indicators red.
                            throw new InvalidOperationException("Desteklenmeyen Veri Tipi");
                    }
                });
            }
            catch (Exception ex)
            {
                // Any failure, including a timeout, marks the connection as failed on the UI and
                // returns the exception message as Value with Success false.
                await HandleConnectionErrorAsync();
                return new OperationResult { Success = false, Value = ex.Message };
            }
            finally
            {
                // Released in finally, so a failed read still lets the next waiting caller
                // proceed.
                _semaphore.Release();
            }

            // Reached only on success; the indicator and LED switch to green once the semaphore
            // has been released.
            await ClearConnectionErrorAsync();

            // The log line is added on the UI thread, and only while connected with logging on.
            // value is non-null here because every successful branch set it.
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
            {
                if (Modbus.Connected && VeriAkisLogGosterimDurumu)
                {
                    GelenGidenAnaVeriListesi.Add("RX: " + address.ToString() + " = " + value.ToString() + " (0x" + valueHexCode + ")");
                }
            }));

            // On success Value holds the boxed number in the chosen type, for example a short for
            // DataType.Short.
            return new OperationResult { Success = true, Value = value };
        }






        #region "LED İnteraktif KISIM"
        /// <summary>
        /// Sets the red state directly and starts the same blink path that UpdateLedState uses for
        /// red.
        /// </summary>
        public static void InitializeDefaultState()
        {
            _currentLedState = LedState.BlinkingRed;
            StartLedBlink(Colors.Red);
        }
        /// <summary>
        /// Runs on the UI thread and awaits completion. When the caller resumes, the status text
        /// shows Connection Error, ConnectImage is red and the LED blinks red.
        /// </summary>
        private static async Task
    HandleConnectionErrorAsync()
        {
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
            {
                wAnaSayfa.CatchErrorStatus("Connection Error", false);
                // The cast yields null when MainWindow is not a wAnaSayfa, and then the icon
                // recolor is skipped.
                wAnaSayfa window = System.Windows.Application.Current.MainWindow as wAnaSayfa;
                if (window != null)
                {
                    // FindName looks the element up by its XAML name; if the name is missing or
                    // the element is not a Path, nothing is recolored.
                    var connectImage = window.FindName("ConnectImage") as System.Windows.Shapes.Path;
                    if (connectImage != null)
                    {
                        connectImage.Fill = System.Windows.Media.Brushes.Red;
                    }
                }
                UpdateLedState(LedState.BlinkingRed);
            }));
        }

        /// <summary>
        /// Counterpart of HandleConnectionErrorAsync for a successful transfer: it clears the
        /// status text, paints ConnectImage green and switches the LED to green blinking.
        /// </summary>
        private static async Task
            ClearConnectionErrorAsync()
        {
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
            {
                wAnaSayfa.CatchErrorStatus("", false);
                wAnaSayfa window = System.Windows.Application.Current.MainWindow as wAnaSayfa;
                if (window != null)
                {
                    var connectImage = window.FindName("ConnectImage") as System.Windows.Shapes.Path;
                    if (connectImage != null)
                    {
                        connectImage.Fill = System.Windows.Media.Brushes.Green;
                    }
                }
                UpdateLedState(LedState.BlinkingGreen);
            }));
        }

        /// <summary>
        /// Each call restarts the timer even when the state is unchanged, so the blink phase resets
        /// at every successful or failed transfer. Off is recorded but starts no blink.
        /// </summary>
        private static void UpdateLedState(LedState newState)
        {
            _currentLedState = newState;
            switch (newState)
            {
                case LedState.BlinkingRed:
                    StartLedBlink(Colors.Red);
                    break;
                case LedState.BlinkingGreen:
                    StartLedBlink(Colors.LawnGreen);
                    break;
            }
        }

        private static void StartLedBlink(System.Windows.Media.Color color)
        {
            // Önceki timer'ı sıfırla
            if (_ledBlinkTimer.IsEnabled)
            {
                // Stopping first keeps a pending tick of the old color from firing while the
                // handler and interval are swapped.
                _ledBlinkTimer.Stop();
            }
            // Resetting to off means the first tick after a restart always paints the new color
            // rather than transparent.
            _isLedOn = false; // Çıkış durumu senkronizasyonu

            // Event handler timing lock'u
            if (_ledBlinkHandler != null)
            {
                // Removing the previous lambda keeps exactly one handler attached. With two
                // handlers, each tick would flip _isLedOn twice and the LED would end every tick
                // in the same state.
                _ledBlinkTimer.Tick -= _ledBlinkHandler;
            }

            // The lambda captures color, so each restart with another color needs a new handler
            // instead of reusing the old one.
            _ledBlinkHandler = (sender, e) =>
            {
                var mainWindow = System.Windows.Application.Current.MainWindow as wAnaSayfa;
                if (mainWindow != null)
                {
                    var led = mainWindow.FindName("LedIndicator") as System.Windows.Shapes.Ellipse;
                    if (led != null)
                    {
                        // Alternates between transparent and the color on each tick, creating a
                        // fresh brush every time.
                        led.Fill = _isLedOn ?
                            new SolidColorBrush(Colors.Transparent) :
                            new SolidColorBrush(color);
                        _isLedOn = !_isLedOn;
                    }
                }
            };
            _ledBlinkTimer.Tick += _ledBlinkHandler;

            // At 100 ms per tick a full on/off cycle takes 200 ms, which is five blinks per
            // second.
            _ledBlinkTimer.Interval = TimeSpan.FromMilliseconds(100);
            _ledBlinkTimer.Start();
        }


        /// <summary>
        /// Off is only the starting value; the shown calls set red or green.
        /// </summary>
        private enum LedState
        {
            Off,
            BlinkingRed,
            BlinkingGreen
        }

        private static LedState _currentLedState = LedState.Off;

        /// <summary>
        /// One timer is shared by all blink colors. It is created during type initialization, and
        /// its Tick runs on the dispatcher of the thread that did that.
        /// </summary>
        private static DispatcherTimer _ledBlinkTimer = new DispatcherTimer();
        /// <summary>
        /// Kept so that StartLedBlink can detach the previous handler before attaching a new one.
        /// </summary>
        private static EventHandler _ledBlinkHandler;
        /// <summary>
        /// Blink phase: true means the color is currently painted.
        /// </summary>
        private static bool _isLedOn = false;
        #endregion

        /// <summary>
        /// Synchronous read that returns its value through the out parameter. The Modbus call runs
        /// on the UI thread through Dispatcher.Invoke, and this method does not wait on the
        /// semaphore used by the async methods.
        /// </summary>
        public static bool ReadSingleRegister(int Address, DataType ParametreDataType, out object ReadValue)
        {
            bool HataVarmi = false;

            int NewAddress = Address - FirstHoldingRegister;
            // Value starts as boxed 0, so when there is no connection the read is skipped and the
            // method still returns true with 0.
            object Value = 0;
            string ValueHexCode = "0";

            try
            {
                // With no connection the whole switch is skipped; the initial 0 is what gets
                // returned.
                if (Modbus.Connected)
                {
                    switch (ParametreDataType)
                    {
                        case DataType.Short:
                            // Dispatcher.Invoke blocks this thread until the UI thread finishes
                            // the read, so Value is set before the hex conversion below.
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                Value = ModbusClient.ConvertRegistersToInt16(Modbus.ReadHoldingRegisters(NewAddress, DataTypeToQuantity(ParametreDataType)));
                            }));
                            ValueHexCode = Convert.ToInt16(Value).ToString("X");
                            break;
                        case DataType.Word:
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                Value = ModbusClient.ConvertRegistersToUInt16(Modbus.ReadHoldingRegisters(NewAddress, DataTypeToQuantity(ParametreDataType)));
                            }));
                            ValueHexCode = Convert.ToUInt16(Value).ToString("X");
                            break;
                        case DataType.Long:
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                Value = ModbusClient.ConvertRegistersToInt(Modbus.ReadHoldingRegisters(NewAddress, DataTypeToQuantity(ParametreDataType)));
                            }));
                            ValueHexCode = Convert.ToInt32(Value).ToString("X");
                            break;
                        case DataType.DWord:
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                Value = ModbusClient.ConvertRegistersToUInt(Modbus.ReadHoldingRegisters(NewAddress, DataTypeToQuantity(ParametreDataType)));
                            }));
                            ValueHexCode = Convert.ToUInt32(Value).ToString("X");
                            break;
                        // Long64, DWord64 and Bos return false with 0 and log nothing.
                        default:
                            ReadValue = 0;
                            return false;
                    }
                }
            }
            catch (Exception Hata)
            {
                // Exceptions thrown inside Dispatcher.Invoke surface here; the message is shown,
                // and the out value becomes null with a false return.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    wAnaSayfa.CatchErrorStatus(Hata.Message, false);
                }));

                HataVarmi = true;
            }
            if (HataVarmi)
            {
                ReadValue = null;
                return false;
            }
            // A virtual port also logs, which with no connection records the initial value as "= 0
            // (0x0)".
            if (Modbus.Connected || MevcutComPortDurumu == ComPortDurumu.SanalPort)
            {
                if (VeriAkisLogGosterimDurumu)
                {
                    GelenGidenAnaVeriListesi.Add("RX: " + Address.ToString() + " = " + Value.ToString() + " (0x" + ValueHexCode + ")");
                }
            }

            // Clears the status text on every non-failing return, including the unconnected one.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                wAnaSayfa.CatchErrorStatus("", false);
            }));

            ReadValue = Value;
            return true;
        }

        /// <summary>
        /// Reads one value and always sets the out parameter. It is 0 when disconnected or on any
        /// error, and each error type is shown with its own resource string.
        /// </summary>
        public static void ReadSurucuBilgisi(int Address, DataType ParametreDataType, out ushort ReadValue)
        {
            int NewAddress = Address - FirstHoldingRegister;
            ushort Value = 0;
            ushort ReturnValue = 0;

            try
            {
                if (Modbus.Connected)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The result is always decoded as UInt16; ParametreDataType only decides
                        // how many registers are requested.
                        Value = ModbusClient.ConvertRegistersToUInt16(Modbus.ReadHoldingRegisters(NewAddress, DataTypeToQuantity(ParametreDataType)));
                    }));
                    // The status clear is queued without waiting, unlike the blocking read above.
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        wAnaSayfa.CatchErrorStatus("", false);
                    }));
                    ReturnValue = Value;
                }
            }
            catch (EasyModbus.Exceptions.FunctionCodeNotSupportedException)
            {
                // Catch clauses are tried top to bottom, so the specific EasyModbus exceptions
                // must stay ahead of ModbusException and Exception.
                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    wAnaSayfa.CatchErrorStatus(System.Windows.Application.Current.Resources["String_FunctionCodeNotSupportedException"].ToString(), false);
                }));
            }
            catch (EasyModbus.Exceptions.StartingAddressInvalidException)
            {
                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    wAnaSayfa.CatchErrorStatus(System.Windows.Application.Current.Resources["String_StartingAddressInvalidException"].ToString(), false);
                }));
            }
            catch (EasyModbus.Exceptions.QuantityInvalidException)
            {
                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    wAnaSayfa.CatchErrorStatus(System.Windows.Application.Current.Resources["String_QuantityInvalidException"].ToString(), false);
                }));
            }
            catch (EasyModbus.Exceptions.ModbusException)
            {
                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    wAnaSayfa.CatchErrorStatus(System.Windows.Application.Current.Resources["String_ModbusException"].ToString(), false);
                }));
            }
            catch (TimeoutException)
            {
                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    // Only a timeout passes true as the error flag to CatchErrorStatus; the other
                    // failures pass false.
                    wAnaSayfa.CatchErrorStatus(System.Windows.Application.Current.Resources["String_TimeoutException"].ToString(), true);
                }));
            }
            catch (Exception Hata)
            {
                System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    wAnaSayfa.CatchErrorStatus(Hata.Message, false);
                }));
            }
            // 0 comes back both for a read of 0 and for any failure or missing connection.
            ReadValue = ReturnValue;
        }


        /// <summary>
        /// Counts write attempts across all callers; WriteSingleRegisterAsync increments it
        /// atomically and prints it to the console.
        /// </summary>
        public static int yazdirmasayisi = 0;
        /// <summary>
        /// Writes one value while holding the shared semaphore: a single-register write for 16-bit
        /// types, and a multi-register write for 32-bit types. The Modbus calls run on the UI
        /// thread through InvokeAsync and are awaited.
        /// </summary>
        public static async Task<OperationResult> WriteSingleRegisterAsync(int address, DataType parametreDataType, object value)
        {
            await _semaphore.WaitAsync();

            // Converts the register number to a zero-based address, as the read methods do.
            int newAddress = address - FirstHoldingRegister;
            string valueHexCode = "0";
            // These two values are compared against the already zero-based newAddress, not against
            // register numbers.
            int tektepproductionsafety = 5000;
            int cifttepproductionsafety = 5002;

            try
            {
                // Production safety code handling
                if (newAddress == tektepproductionsafety || newAddress == cifttepproductionsafety)
                {
                    // When the target matches either address and the link is up, a fixed value is
                    // first written to a fixed register, and the requested write follows.
                    if (Modbus.Connected)
                    {
                        object WriteValue = 1453;
                        // Passed straight to the client, so this address is already zero-based and
                        // FirstHoldingRegister is not subtracted.
                        int Address = 4999;
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            Modbus.WriteSingleRegister(Address, Convert.ToUInt16(WriteValue));
                        }));
                    }
                }

                // Incremented before the type check, so unsupported types are counted too.
                Interlocked.Increment(ref yazdirmasayisi);
                Console.WriteLine($"Yazdırma işlemi yapılıyor. Sayaç///////////////////////////////////////////////////////: {yazdirmasayisi}");

                switch (parametreDataType)
                {
                    case DataType.Short:
                        // The hex text and the conversion both use the target width. Convert
                        // throws OverflowException for values that do not fit, such as 70000 as
                        // Word, and that lands in the catch.
                        valueHexCode = Convert.ToInt16(value).ToString("X");
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            Modbus.WriteSingleRegister(newAddress, Convert.ToInt16(value));
                        }));
                        break;
                    case DataType.Word:
                        valueHexCode = Convert.ToUInt16(value).ToString("X");
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            Modbus.WriteSingleRegister(newAddress, Convert.ToUInt16(value));
                        }));
                        break;
                    case DataType.Long:
                        valueHexCode = Convert.ToInt32(value).ToString("X");
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            // A 32-bit value is split into two registers by ConvertIntToRegisters
                            // and sent in one multi-register write starting at newAddress.
                            Modbus.WriteMultipleRegisters(newAddress, ModbusClient.ConvertIntToRegisters(Convert.ToInt32(value)));
                        }));
                        break;
                    case DataType.DWord:
                        valueHexCode = Convert.ToUInt32(value).ToString("X");
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            Modbus.WriteMultipleRegisters(newAddress, ModbusClient.ConvertUIntToRegisters(Convert.ToUInt32(value)));
                        }));
                        break;
                    default:
                        // Returns inside try, so finally still releases the semaphore. No error is
                        // shown and the indicators are left as they were.
                        return new OperationResult { Success = false, Value = "Desteklenmeyen Veri Tipi" };
                }

                // Successful write operations
                await ClearConnectionErrorAsync();


                // Logs only while connected with logging on, using the original register number,
                // for example TX: 40005 = 10 (0xA).
                if (Modbus.Connected && VeriAkisLogGosterimDurumu)
                {
                    await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        GelenGidenAnaVeriListesi.Add($"TX: {address} = {value} (0x{valueHexCode})");
                    });
                }

                return new OperationResult { Success = true, Value = null };
            }
            catch (Exception ex)
            {
                // Any exception, including overflow from the conversions, turns the indicators red
                // and returns the message with Success false.
                await HandleConnectionErrorAsync();
                return new OperationResult { Success = false, Value = ex.Message };
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Performs a combined read/write on the same address in one request and returns the value
        /// read back. The call blocks on Dispatcher.Invoke and does not wait on the shared
        /// semaphore.
        /// </summary>
        public static bool ReadWriteSingleRegister(int Address, DataType ParametreDataType, object WriteValue, out object ReadValue)
        {
            bool HataVarmi = false;

            int NewAddress = Address - FirstHoldingRegister;
            int[] WValue;
            // RValue is an int for every type, so the out value is a boxed int whatever
            // ParametreDataType is.
            int RValue = 0;
            // Assigned early because an out parameter must be set on every path. The unconnected
            // path skips the try, logs nothing and returns true with 0.
            ReadValue = RValue;
            string WriteValueHexCode = "0";
            string ReadValueHexCode = "0";

            if (Modbus.Connected)
            {
                try
                {
                    switch (ParametreDataType)
                    {
                        case DataType.Short:
                            // For Short and Word, only the low register of the int is written, and
                            // the one register of the reply is decoded as the read result.
                            WValue = new int[] { ModbusClient.ConvertIntToRegisters(Convert.ToInt32(WriteValue))[0] };
                            // Dispatcher.Invoke blocks until the UI thread has completed the
                            // exchange; the same NewAddress serves as both read start and write
                            // start.
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                RValue = ModbusClient.ConvertRegistersToInt16(Modbus.ReadWriteMultipleRegisters(NewAddress, DataTypeToQuantity(ParametreDataType), NewAddress, WValue));
                            }));
                            // For Short, a WriteValue outside Int16 range (for example 40000) is
                            // first sent as its first register, and only then throws
                            // OverflowException here; the generic catch turns that into a false
                            // return.
                            WriteValueHexCode = Convert.ToInt16(WriteValue).ToString("X");
                            ReadValueHexCode = Convert.ToInt16(RValue).ToString("X");
                            break;
                        case DataType.Word:
                            WValue = new int[] { ModbusClient.ConvertIntToRegisters(Convert.ToInt32(WriteValue))[0] };
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                RValue = ModbusClient.ConvertRegistersToUInt16(Modbus.ReadWriteMultipleRegisters(NewAddress, DataTypeToQuantity(ParametreDataType), NewAddress, WValue));
                            }));
                            WriteValueHexCode = Convert.ToUInt16(WriteValue).ToString("X");
                            ReadValueHexCode = Convert.ToUInt16(RValue).ToString("X");
                            break;
                        case DataType.Long:
                            // Long and DWord send both registers from the int or uint split and
                            // request two registers back.
                            WValue = ModbusClient.ConvertIntToRegisters(Convert.ToInt32(WriteValue));
                            WriteValueHexCode = Convert.ToInt32(WriteValue).ToString("X");
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                RValue = ModbusClient.ConvertRegistersToInt(Modbus.ReadWriteMultipleRegisters(NewAddress, DataTypeToQuantity(ParametreDataType), NewAddress, WValue));
                            }));
                            ReadValueHexCode = Convert.ToInt32(RValue).ToString("X");
                            break;
                        case DataType.DWord:
                            WValue = ModbusClient.ConvertUIntToRegisters(Convert.ToUInt32(WriteValue));
                            WriteValueHexCode = Convert.ToUInt32(WriteValue).ToString("X");
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                // The DWord reply is decoded as a signed int so that it fits
                                // RValue; the hex text below reinterprets those bits as unsigned,
                                // so -1 logs as FFFFFFFF.
                                RValue = ModbusClient.ConvertRegistersToInt(Modbus.ReadWriteMultipleRegisters(NewAddress, DataTypeToQuantity(ParametreDataType), NewAddress, WValue));
                            }));
                            ReadValueHexCode = unchecked((uint)RValue).ToString("X");
                            break;
                        default:
                            // Other types return false before any request is sent.
                            ReadValue = 0;
                            return false;
                    }
                }
                catch (EasyModbus.Exceptions.FunctionCodeNotSupportedException)
                {
                    // Each failure queues its message without waiting and sets HataVarmi, so the
                    // method reports false after the catch chain.
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        wAnaSayfa.CatchErrorStatus(System.Windows.Application.Current.Resources["String_FunctionCodeNotSupportedException"].ToString(), false);
                    }));
                    HataVarmi = true;
                }
                catch (EasyModbus.Exceptions.StartingAddressInvalidException)
                {
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        wAnaSayfa.CatchErrorStatus(System.Windows.Application.Current.Resources["String_StartingAddressInvalidException"].ToString(), false);
                    }));
                    HataVarmi = true;
                }
                catch (EasyModbus.Exceptions.QuantityInvalidException)
                {
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        wAnaSayfa.CatchErrorStatus(System.Windows.Application.Current.Resources["String_QuantityInvalidException"].ToString(), false);
                    }));
                    HataVarmi = true;
                }
                catch (EasyModbus.Exceptions.ModbusException)
                {
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        wAnaSayfa.CatchErrorStatus(System.Windows.Application.Current.Resources["String_ModbusException"].ToString(), false);
                    }));
                    HataVarmi = true;
                }
                catch (TimeoutException)
                {
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        wAnaSayfa.CatchErrorStatus(System.Windows.Application.Current.Resources["String_TimeoutException"].ToString(), true);
                    }));
                    HataVarmi = true;
                }
                catch (Exception Hata)
                {
                    System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                    {
                        wAnaSayfa.CatchErrorStatus(Hata.Message, false);

                    }));
                    HataVarmi = true;
                }
            }
            if (HataVarmi)
            {
                // A failure gives a null out value, unlike the 0 of the unsupported-type path.
                ReadValue = null;
                return false;
            }
            // Both directions are logged, TX first and then RX, under the original register
            // number.
            if (Modbus.Connected && VeriAkisLogGosterimDurumu)
            {
                GelenGidenAnaVeriListesi.Add("TX: " + Address.ToString() + " = " + WriteValue.ToString() + " (0x" + WriteValueHexCode + ")");
                GelenGidenAnaVeriListesi.Add("RX: " + Address.ToString() + " = " + RValue.ToString() + " (0x" + ReadValueHexCode + ")");
            }

            System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
            {
                wAnaSayfa.CatchErrorStatus("", false);
            }));

            ReadValue = RValue;
            return true;
        }



        public static async Task<bool> WriteSingleCoilAsync(int Address, DataType ParametreDataType, bool Value)
        {
            // Shares the semaphore with the async register read and write, so a coil write never
            // overlaps them.
            await _semaphore.WaitAsync(); // Tek seferliğine bekle

            // Coil numbers use a fixed offset of 1 instead of FirstHoldingRegister, so coil 1
            // becomes address 0.
            int NewAddress = Address - 1;
            string ValueHexCode = "0";

            try
            {
                // Bağlantı kontrolü (Task dışında)
                if (!Modbus.Connected)
                {
                    // Returning inside try still runs finally, so the semaphore is released.
                    return false;
                }

                switch (ParametreDataType)
                {
                    // Every supported type sends the same single-coil write; the type only chooses
                    // how the bool is rendered in hex, where Convert maps true to 1 and false to
                    // 0.
                    case DataType.Short:
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            Modbus.WriteSingleCoil(NewAddress, Value);
                        }));
                        ValueHexCode = Convert.ToInt16(Value).ToString("X");
                        break;

                    case DataType.Word:
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            Modbus.WriteSingleCoil(NewAddress, Value);
                        }));
                        ValueHexCode = Convert.ToUInt16(Value).ToString("X");
                        break;

                    case DataType.Long:
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            Modbus.WriteSingleCoil(NewAddress, Value);
                        }));
                        ValueHexCode = Convert.ToInt32(Value).ToString("X");
                        break;

                    case DataType.DWord:
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            Modbus.WriteSingleCoil(NewAddress, Value);
                        }));
                        ValueHexCode = Convert.ToUInt32(Value).ToString("X");
                        break;

                    default:
                        // Long64, DWord64 and Bos return false without writing.
                        return false;
                }

                // UI Güncellemesi
                if (VeriAkisLogGosterimDurumu)
                {
                    // With logging on, a write of true to coil 1 logs as TX: 1 = True (0x1).
                    GelenGidenAnaVeriListesi.Add($"TX: {Address} = {Value} (0x{ValueHexCode})");
                }

                await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                {
                    wAnaSayfa.CatchErrorStatus("", false);
                }));

                return true;
            }
            catch (Exception)
            {
                // Any failure returns false without changing the status text or the LED.
                return false;
            }
            finally
            {
                _semaphore.Release(); // Task'ın her durumda bitireceğinden emin ol
            }
        }
        public static int ProgramDili
        {
            get;set;
        }

        public static string DilCevir(string Kodu)
        {
            // Single quotes in the code are doubled before it goes into the SQL text, so O'K
            // becomes O''K, and a null code is treated as empty. ToString is called on the result,
            // so a null result would throw.
            return DB.GetValue("SELECT [Dil] FROM [V_DilCevirisi] WHERE [Kodu] = '" + (Kodu ?? "").Replace("'", "''") + "'", "Dil").ToString();
        }

        public static byte[] imageToByteArray(System.Drawing.Image imageIn)
        {
            // The image is re-encoded as JPEG, so the bytes are lossy and do not keep the source
            // format.
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            return ms.ToArray();
        }

        public static System.Drawing.Image byteArrayToImage(byte[] byteArrayIn)
        {
            // The MemoryStream is not disposed here because the returned Image reads from it; it
            // must stay alive as long as the image does.
            return System.Drawing.Image.FromStream(new MemoryStream(byteArrayIn));
        }

     

        /// <summary>
        /// Converts a System.Drawing image to a WPF ImageSource by saving it as BMP into memory and
        /// handing that stream to a BitmapImage.
        /// </summary>
        public static System.Windows.Media.ImageSource ResmiKontroleYukle(System.Drawing.Image imgWinForms)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();

            var ms = new System.IO.MemoryStream();
            imgWinForms.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            // Rewinds to the start, so BitmapImage reads from the first byte rather than from the
            // end position left by Save.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            // StreamSource must be set between BeginInit and EndInit; EndInit is where the image
            // is set up from the stream.
            image.StreamSource = ms;

            image.EndInit();
            return image;
        }



        /// <summary>
        /// While true, transfers append RX/TX lines, and ComportAc starts the log timer.
        /// </summary>
        public static bool VeriAkisLogGosterimDurumu = true;
        /// <summary>
        /// Entries read as RX: or TX:, then the register number, the value and its hex. Some
        /// methods add on the UI thread and others on the calling thread.
        /// </summary>
        public static List<string> GelenGidenAnaVeriListesi = new List<string>();
        /// <summary>
        /// Stays Kapali until ComportAc connects a real port; ComportKapat sets it back.
        /// </summary>
        public static ComPortDurumu MevcutComPortDurumu = ComPortDurumu.Kapali;

        /// <summary>
        /// Started by ComportAc when logging is on and stopped by ComportKapat.
        /// </summary>
        public static DispatcherTimer DispatcherTimer_VeriAkisiLogGosterm = new DispatcherTimer();

    }
}
