/*
 * Builds a diagnostic screen of device-parameter controls from database rows and keeps their
 * values refreshed from the device. The constructor loads the parameters flagged for this screen,
 * and AddParameters turns the rows named in five fixed index lists into typed controls, placing
 * most of them in group panels and recording every one in EkranParametreListesi, which all later
 * methods walk. On load, the writable and list values are read once, while a background loop keeps
 * reading the read-only decimal and half-radial values until unload stops it; a shared state field
 * and a cancellation token both end that loop. EkraniGuncelle shows or hides controls according to
 * the current device's parameter selection, and the write button sends the visible writable values
 * back in list order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace BRIRAVAN
{
    public partial class ucDiagnostic : UserControl
    {
        private Thread SeriOku;
        /// <summary>
        /// Shared by the UI thread and the background loop: Start and Stop set it, Work1Async
        /// checks it on every pass, and SurekliOkuCalisiyorMu reports it.
        /// </summary>
        private SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
        /// <summary>
        /// Filled once by the constructor; its order is the order of every later read and write
        /// pass.
        /// </summary>
        private readonly List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>();
        /// <summary>
        /// Each array lists parameter index codes in the order their controls appear in a group, so
        /// display order comes from these arrays and not from the query's ORDER BY; for example,
        /// P114, P115 and P112 come after P129.
        /// </summary>
        private string[] hall_state = { "P105", "P87" };
        private string[] general_parameter = { "P92" };
        private string[] encoder_calibration = { "P116", "P130" };
        private string[] position_parameter = { "P117", "P118", "P119", "P120", "P121", "P122", "P123", "P124", "P125", "P126", "P127", "P128", "P129", "P114", "P115", "P112" };
        private string[] encoder = { "P111", "P113" };

        /// <summary>
        /// Makes the one-time read run only on the first Loaded after construction or after an
        /// Unloaded.
        /// </summary>
        private bool ilkOkumaYapildi = false;
        private CancellationTokenSource _cancellationTokenSource;

        public ucDiagnostic()
        {
            InitializeComponent();

            // When the stored language setting is "1" the group headers are replaced with Turkish
            // text; otherwise the headers keep their XAML values.
            if (BRIRAVAN.Properties.Settings.Default.Dil == "1")
            {
                Positioninggrp.Header = "Konumlandırma Parametreleri";
                Generalgrp.Header = "Genel Parametreler";
                hallgrp.Header = "Hall Parametreleri";
                encodergrp.Header = "Enkoder ";
                encodercalibrationgrp.Header = "Enkoder Kalibrasyonu";

            }


            // Only rows flagged for the diagnostic screen and not hidden are loaded; an index code
            // in the arrays with no such row adds no control.
            string SQLSorgu =
@"SELECT
       [rowid]
      ,[ParametreIndex]
      ,[ParametreTuruNesnesi]
      ,[ParametreAdi]
      ,[Sembol]
      ,[DataFormat]
      ,[MinValue]
      ,[MaxValue]
      ,[Address]
      ,[ParametreDataType]
      ,[Scaling]
      ,[DiagnosticEkraniBoslukMiktari]
      ,[Liste]
      ,[RowCount]
      ,[TrueDeger]
      ,[FalseDeger]
  FROM [V_Parametre] 
  WHERE [DiagnosticEkrani] = 1 AND [ParametreGizle] = 0
  ORDER BY [ParametreIndex] ASC";

            // This one table is scanned by all five AddParameters calls below.
            DataTable dT = DB.GetDataTable(SQLSorgu);

            // The order of these calls fixes the order of EkranParametreListesi: encoder, hall,
            // general, position, then encoder calibration.
            AddParameters(encoder, dT, WrapPanel_grup2);
            AddParameters(hall_state, dT, WrapPanel_hall_parameters);
            AddParameters(general_parameter, dT, WrapPanel_general_parameter);
            AddParameters(position_parameter, dT, WrapPanel_position_parameter);
            AddParameters(encoder_calibration, dT, WrapPanel_encoder_calibration);
        }

        /// <summary>
        /// For each index code in sira, every row whose trimmed ParametreIndex matches gets one
        /// control, chosen by the row's ParametreTuruNesnesi value (0 to 6). Cost is codes times
        /// rows.
        /// </summary>
        private void AddParameters(IEnumerable<string> sira, DataTable DT, Panel panel)
        {
            foreach (var item in sira)
            {
                foreach (DataRow dtRow in DT.Rows)
                {
                    if (dtRow["ParametreIndex"].ToString().Trim() == item)
                    {
                        // If the type column does not parse, pTurNesne stays 0 and the row becomes
                        // a read-only decimal control.
                        int.TryParse(dtRow["ParametreTuruNesnesi"].ToString().Trim(), out int pTurNesne);
                        // int.Parse throws on an empty or non-numeric value, and that exception
                        // leaves the constructor.
                        int pId = int.Parse(dtRow["rowid"].ToString().Trim());
                        int pDiagEkranBosMik = int.Parse(dtRow["DiagnosticEkraniBoslukMiktari"].ToString().Trim());

                        // A spacing of 0 is treated as 1, so the smallest bottom margin is 10.
                        if (pDiagEkranBosMik == 0)
                            pDiagEkranBosMik = 1;

                        // Bottom margin grows 5 per spacing unit: a spacing of 0 or 1 gives 10,
                        // and a spacing of 3 gives 5 + 15 = 20.
                        int altBosluk = 5 + (pDiagEkranBosMik * 5);
                        // Value or ValueWrite Nesne

                        if (pTurNesne == 0)
                        {
                            // Type 0, read-only decimal. In Sembol, CR-LF pairs are removed and
                            // each ';' becomes a line break, so "A;B" shows on two lines.
                            ucParametreOkuDecimal ucOkuDecimal = new ucParametreOkuDecimal()
                            {
                                Name = "Parametre" + pId.ToString(),
                                Tag = pId,
                                Custom_Index = dtRow["ParametreIndex"].ToString().Trim(),
                                Custom_Aciklama = dtRow["ParametreAdi"].ToString().Trim(),
                                Custom_Sembol = dtRow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                Custom_Address = int.Parse(dtRow["Address"].ToString()),
                                Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dtRow["ParametreDataType"])),
                                Custom_Scaling = decimal.Parse(dtRow["Scaling"].ToString().Trim()),
                                Custom_DataFormat = dtRow["DataFormat"].ToString().Trim(),
                                Custom_MaxValue = decimal.Parse(dtRow["MaxValue"].ToString().Trim()),
                                Custom_MinValue = decimal.Parse(dtRow["MinValue"].ToString().Trim()),
                                Margin = new Thickness(0.0, 0.0, 0.0, altBosluk),
                                HorizontalAlignment = HorizontalAlignment.Left
                            };
                            // Registered as OkuDecimal, so it is read on each pass of DegerleriOku
                            // but not at load and not by the write button.
                            EkranParametreListesi.Add(new EkranParametresi(pId, ParametreNesneTurleri.OkuDecimal, dtRow["Address"].ToString(), ucOkuDecimal));

                            panel.Children.Add(ucOkuDecimal);
                            // continue skips the remaining type checks; the row scan goes on, so a
                            // second row with the same index would add a second control.
                            continue;
                        }

                        if (pTurNesne == 1)
                        {
                            // Type 1 takes the same fields as type 0 but is registered as
                            // OkuYazDecimal, so it is read once at load and sent by the write
                            // button.
                            ucParametreOkuYazDecimal ucOkuYazDecimal = new ucParametreOkuYazDecimal()
                            {
                                Name = "Parametre" + pId.ToString(),
                                Tag = pId,
                                Custom_Index = dtRow["ParametreIndex"].ToString().Trim(),
                                Custom_Aciklama = dtRow["ParametreAdi"].ToString().Trim(),
                                Custom_Sembol = dtRow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                Custom_Address = int.Parse(dtRow["Address"].ToString()),
                                Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dtRow["ParametreDataType"])),
                                Custom_Scaling = decimal.Parse(dtRow["Scaling"].ToString().Trim()),
                                Custom_DataFormat = dtRow["DataFormat"].ToString().Trim(),
                                Custom_MaxValue = decimal.Parse(dtRow["MaxValue"].ToString().Trim()),
                                Custom_MinValue = decimal.Parse(dtRow["MinValue"].ToString().Trim()),
                                Margin = new Thickness(0.0, 0.0, 0.0, altBosluk),
                                HorizontalAlignment = HorizontalAlignment.Left
                            };
                            EkranParametreListesi.Add(new EkranParametresi(pId, ParametreNesneTurleri.OkuYazDecimal, dtRow["Address"].ToString(), ucOkuYazDecimal));

                            panel.Children.Add(ucOkuYazDecimal);
                            continue;
                        }

                        // ComboBox Nesne
                        if (pTurNesne == 2)
                        {
                            // Type 2 is a read-only list: the Liste text is split on ';' into
                            // lines, the same way as Sembol. As OkuListe, it is read only at load.
                            ucParametreOkuListe ucParametreOkuListe = new ucParametreOkuListe()
                            {
                                Name = "Parametre" + pId.ToString(),
                                Tag = pId,
                                Custom_Index = dtRow["ParametreIndex"].ToString().Trim(),
                                Custom_Aciklama = dtRow["ParametreAdi"].ToString().Trim(),
                                Custom_Sembol = dtRow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                Custom_Liste = dtRow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                Custom_Address = int.Parse(dtRow["Address"].ToString()),
                                Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dtRow["ParametreDataType"])),
                                Custom_Scaling = decimal.Parse(dtRow["Scaling"].ToString().Trim()),
                                Margin = new Thickness(0.0, 0.0, 0.0, altBosluk),
                                HorizontalAlignment = HorizontalAlignment.Left
                            };
                            EkranParametreListesi.Add(new EkranParametresi(pId, ParametreNesneTurleri.OkuListe, dtRow["Address"].ToString(), ucParametreOkuListe));
                            panel.Children.Add(ucParametreOkuListe);
                            continue;
                        }

                        if (pTurNesne == 3)
                        {
                            // Type 3 is a writable list with no Sembol; it is read at load and
                            // written by the write button.
                            ucParametreOkuYazListe ucParametreOkuYazListe = new ucParametreOkuYazListe()
                            {
                                Name = "Parametre" + pId.ToString(),
                                Tag = pId,
                                Custom_Index = dtRow["ParametreIndex"].ToString().Trim(),
                                Custom_Aciklama = dtRow["ParametreAdi"].ToString().Trim(),
                                Custom_Liste = dtRow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                Custom_Address = int.Parse(dtRow["Address"].ToString()),
                                Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dtRow["ParametreDataType"])),
                                Custom_Scaling = decimal.Parse(dtRow["Scaling"].ToString().Trim()),
                                Margin = new Thickness(0.0, 0.0, 0.0, altBosluk),
                                HorizontalAlignment = HorizontalAlignment.Left
                            };
                            EkranParametreListesi.Add(new EkranParametresi(pId, ParametreNesneTurleri.OkuYazListe, dtRow["Address"].ToString(), ucParametreOkuYazListe));
                            panel.Children.Add(ucParametreOkuYazListe);
                            continue;
                        }

                        // RadialGauge - Arc Nesne
                        if (pTurNesne == 4)
                        {
                            // Type 4 uses double values, with the range widened to whole numbers,
                            // e.g. min -2.5 becomes -3 and max 99.2 becomes 100. It is recorded in
                            // the list but added to no panel here, and EkraniGuncelle leaves its
                            // visibility alone.
                            ucParametreYarimRadyalOlcerOku ucParametreOku = new ucParametreYarimRadyalOlcerOku()
                            {
                                Name = "Parametre" + pId.ToString(),
                                Tag = pId,
                                Custom_Index = dtRow["ParametreIndex"].ToString().Trim(),
                                Custom_Aciklama = dtRow["ParametreAdi"].ToString().Trim(),
                                Custom_Sembol = dtRow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                Custom_Address = int.Parse(dtRow["Address"].ToString()),
                                Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dtRow["ParametreDataType"])),
                                Custom_Scaling = double.Parse(dtRow["Scaling"].ToString().Trim()),
                                Custom_DataFormat = dtRow["DataFormat"].ToString().Trim(),
                                Custom_MinValue = Math.Floor(double.Parse(dtRow["MinValue"].ToString().Trim())),
                                Custom_MaxValue = Math.Ceiling(double.Parse(dtRow["MaxValue"].ToString().Trim())),
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Margin = new Thickness(5, 5, 5, 5)
                            };
                            EkranParametreListesi.Add(new EkranParametresi(pId, ParametreNesneTurleri.YarimRadyalGrafik, dtRow["Address"].ToString(), ucParametreOku));
                            continue;
                        }

                        // OkuYaz Radyal Kadran
                        if (pTurNesne == 5)
                        {
                            // Type 5 starts at 0.0 with Custom_OkuGizle set, and is recorded but
                            // not added to a panel. It has no continue, so the type 6 check below
                            // runs and fails. As OkuYazRadyal it is read at load but not written
                            // by the write button.
                            ucParametreSpeedLevel ucOkuYazRadyal = new ucParametreSpeedLevel()
                            {
                                Name = "Parametre" + pId.ToString(),
                                Tag = pId,
                                Custom_Index = dtRow["ParametreIndex"].ToString().Trim(),
                                Custom_Aciklama = dtRow["ParametreAdi"].ToString().Trim(),
                                Custom_Sembol = dtRow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                Custom_Address = int.Parse(dtRow["Address"].ToString()),
                                Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dtRow["ParametreDataType"])),
                                Custom_Scaling = double.Parse(dtRow["Scaling"].ToString().Trim()),
                                Custom_DataFormat = dtRow["DataFormat"].ToString().Trim(),
                                Custom_MinValue = Math.Floor(double.Parse(dtRow["MinValue"].ToString().Trim())),
                                Custom_MaxValue = Math.Ceiling(double.Parse(dtRow["MaxValue"].ToString().Trim())),
                                Custom_Double = 0.0,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Custom_OkuGizle = true,
                                Margin = new Thickness(5, 5, 5, 5)
                            };

                            EkranParametreListesi.Add(new EkranParametresi(pId, ParametreNesneTurleri.OkuYazRadyal, dtRow["Address"].ToString(), ucOkuYazRadyal));
                        }

                        // CheckBox Nesne
                        if (pTurNesne == 6)
                        {
                            // Type 6 is a checkbox whose TrueDeger and FalseDeger columns give the
                            // integer values for its two states.
                            ucParametreCheckBoxStatus ucOkuYazCheckBox = new ucParametreCheckBoxStatus()
                            {
                                Name = "Parametre" + pId.ToString(),
                                Tag = pId,
                                Custom_Index = dtRow["ParametreIndex"].ToString().Trim(),
                                Custom_Aciklama = dtRow["ParametreAdi"].ToString().Trim(),
                                Custom_Address = int.Parse(dtRow["Address"].ToString()),
                                Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dtRow["ParametreDataType"])),
                                Custom_TrueDeger = int.Parse(dtRow["TrueDeger"].ToString()),
                                Custom_FalseDeger = int.Parse(dtRow["FalseDeger"].ToString()),
                                Margin = new Thickness(0.0, 0.0, 0.0, altBosluk),
                                HorizontalAlignment = HorizontalAlignment.Left
                            };

                            // Only this entry trims the address string it stores.
                            EkranParametreListesi.Add(new EkranParametresi(pId, ParametreNesneTurleri.OkuYazCheckBox, dtRow["Address"].ToString().Trim(), ucOkuYazCheckBox));
                            panel.Children.Add(ucOkuYazCheckBox);
                            continue;
                        }
                    }
                }
            }
        }




        /// <summary>
        /// async void, so callers cannot await it or catch its exceptions. It makes one database
        /// query per entry, sets each control's visibility, and then runs one read pass.
        /// </summary>
        public async void EkraniGuncelle()
        {
            String SQLSorgu = "";

            for (int i = 0; i < EkranParametreListesi.Count; i++)
            {
                // Half-radial entries keep their current visibility.
                if (EkranParametreListesi[i].ParametreNesneTuru != ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    int pID = EkranParametreListesi[i].ID;

                    if (pID > 0)
                    {
                        // Reads the selection for the current device (csGenel.SurucuId) and this
                        // parameter; IFNULL turns a null column into 0.
                        object objgorunurMu = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = " + csGenel.SurucuId.ToString() + " AND [ParametreId] = " + pID.ToString(), "Secim");
                        if (objgorunurMu == null)
                            objgorunurMu = 0;

                        // Only the text "1" makes a control visible; for example, 0 or 2 collapses
                        // it.
                        bool gorunurMu = objgorunurMu.ToString() == "1";

                        // This cast assumes that every stored Nesne is a UserControl.
                        UserControl nesne = (UserControl)EkranParametreListesi[i].Nesne;

                        if (gorunurMu)
                        {
                            nesne.Visibility = Visibility.Visible;
                            SQLSorgu = SQLSorgu + ',' + pID.ToString();
                        }
                        else
                        {
                            nesne.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }


            // The read pass covers every OkuDecimal and half-radial entry, whether it is visible
            // or not.
            await DegerleriOku();
        }

        /// <summary>
        /// Lets callers tell whether the background read loop is running.
        /// </summary>
        public SeriPortOkumaDurumu SurekliOkuCalisiyorMu()
        {
            return SeriOkuDurumu;
        }

        /// <summary>
        /// Manual single pass over the read-only values, separate from the background loop.
        /// </summary>
        private async void Btn_DegerleriOku_Click(object sender, RoutedEventArgs e)
        {
            await DegerleriOku();
        }

        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A completed task makes the await below finish at once when the one-time read is
            // skipped.
            Task ilkOkuma = Task.CompletedTask;
            if (!ilkOkumaYapildi)
            {
                ilkOkumaYapildi = true; // Bir daha çalışmasını engelle
                // The task starts at this call and runs until its first await, so its first device
                // read is issued before the loop starts.
                ilkOkuma = DegerleriOkuSayfaYuklendiginde();
            }

            // Ana okuma prosesi başlasın.
            StartReadingProcess();

            // The load-time read is awaited last, so a failure that ends it is shown, not lost.
            try
            {
                await ilkOkuma;
            }
            catch (Exception ex)
            {
                wAnaSayfa.CatchErrorStatus(ex.Message, false);
            }
        }
        /// <summary>
        /// Resetting the flag makes the next Loaded repeat the one-time read; stopping lets the
        /// loop end.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Sayfadan çıkıldığında bayrağı sıfırlayarak
            // sayfa tekrar yüklendiğinde işlemin yeniden yapılmasını sağlıyoruz
            ilkOkumaYapildi = false; // UserControl sıfırlanıyor

            // Ana okuma prosesi durdurulsun
            StopReadingProcess();
        }

        /// <summary>
        /// Reads, one at a time and with no delay, the writable and list controls that the periodic
        /// pass leaves out.
        /// </summary>
        private async Task DegerleriOkuSayfaYuklendiginde()
        {
            foreach (var item in EkranParametreListesi)
            {
                switch (item.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuYazDecimal:
                    case ParametreNesneTurleri.OkuYazListe:
                    case ParametreNesneTurleri.OkuYazCheckBox:
                    case ParametreNesneTurleri.OkuYazRadyal:
                    case ParametreNesneTurleri.OkuListe:
                        UserControl userControl = item.Nesne as UserControl;
                        if (userControl != null)
                        {
                            // GetMethod finds a public method by name. Invoke passes no arguments,
                            // so the method must take none; its result must be a Task, or the cast
                            // throws.
                            MethodInfo method = userControl.GetType().GetMethod("Custom_CihazDegeriOkuAsync");
                            if (method != null)
                            {
                                var task = (Task)method.Invoke(userControl, null);
                                if (task != null)
                                {
                                    await task;
                                }
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// One pass in list order over the read-only decimal and half-radial controls, each reading
        /// its own value from the device.
        /// </summary>
        private async Task DegerleriOku()
        {
            foreach (var item in EkranParametreListesi)
            {
                switch (item.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuDecimal:
                    case ParametreNesneTurleri.YarimRadyalGrafik:
                        UserControl userControl = item.Nesne as UserControl;
                        if (userControl != null)
                        {
                            MethodInfo method = userControl.GetType().GetMethod("Custom_CihazDegeriOkuAsync");
                            if (method != null)
                            {
                                var task = (Task)method.Invoke(userControl, null);
                                if (task != null)
                                {
                                    await task;
                                }
                            }
                        }
                        break;

                    default:
                        break;
                }
                // The delay follows every entry, including skipped ones, so a pass over 10 entries
                // with a 50 ms interval takes at least 500 ms.
                await Task.Delay(csGenel.GenelDegerOkuAraligiSleepSuresi);
            }
        }

        /// <summary>
        /// Repeats read passes until the token is cancelled or the state is set back to Calismiyor.
        /// </summary>
        private async Task Work1Async(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                //// Çalışmayı durdur ile durdurulabilir
                if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
                    return;

                // An exception from a pass is discarded, and the loop goes on to the next pass
                // after the delay.
                try
                {
                    await DegerleriOku();
                }
                catch (Exception)
                {

                }

                // This delay does not take the token, so a stop takes effect only after the
                // current pass and delay finish.
                await Task.Delay(csGenel.GenelDegerOkuSleepSuresi);
            }
        }
        private void StartReadingProcess()
        {
            // A second start while running is ignored, so only one loop runs at a time.
            if (SeriOkuDurumu == SeriPortOkumaDurumu.Calisiyor)
                return;

            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;

            // The state is set before the task starts, so Work1Async's first check sees Calisiyor
            // and does not return at once.
            SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
            // Runs the loop on the thread pool; the token passed here keeps the task from starting
            // if it is already cancelled.
            Task.Run(async () => await Work1Async(token), token);
        }
        private void StopReadingProcess()
        {
            if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
                return;

            // Setting the state and cancelling give the loop two separate exit checks; a second
            // stop is ignored by the guard above.
            SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
            _cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Sends the visible writable decimal and list values in list order.
        /// </summary>
        private async void Btn_DegerleriYaz_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in EkranParametreListesi)
            {
                // A parameter hidden for this driver is not written.
                if (((UserControl)item.Nesne).Visibility != Visibility.Visible)
                {
                    continue;
                }
                switch (item.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuYazDecimal:
                        // A false result from a write stops the whole run, so the entries after it
                        // are not written.
                        if (!await ((ucParametreOkuYazDecimal)item.Nesne).Custom_CihazaDegeriYazAsync())
                            return;
                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        if (!await ((ucParametreOkuYazListe)item.Nesne).Custom_CihazaDegeriYazAsync())
                            return;
                        break;
                    default:
                        break;
                }
                // The pause follows each visible entry, even those whose type is not written.
                await Task.Delay(csGenel.GenelDegerYazmaAraligiSleepSuresi);
            }
        }
    }
}
