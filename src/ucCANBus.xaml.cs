/*
 * Builds a CAN bus parameter screen from the database and keeps its values in step with the
 * device. The constructor creates one control per configured parameter row, places it in the table
 * or graphics panel and records it in EkranParametreListesi, which every later method walks in
 * ParametreIndex order. EkraniGuncelle shows or hides controls using the per-driver selection
 * table, toggles the write button and starts a one-off read of all values. A background loop,
 * started on load or by the continuous-read toggle, reads the non-writable controls until it is
 * cancelled, stopped through SeriOkuDurumu, or halted by a failed read or an exception. Writing
 * sends only the visible writable controls, one at a time, and stops at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;

namespace BRIRAVAN
{
    public partial class ucCanBus : UserControl
    {
        /// <summary>
        /// Created anew each time the continuous read loop starts, and cancelled by the toggle or
        /// on unload; its token ends the delay inside Work1Async, so the loop exits at once instead
        /// of waiting out a full sleep.
        /// </summary>
        CancellationTokenSource _cancellationTokenSource;

        // Ekranda Bulunan Parametrelerin Id'leri ve nesnelerini tutuyor
        readonly List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>();

        // Seri port okuma deðiþkeni
        SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;

        /// <summary>
        /// Loads every parameter flagged for this screen and not hidden, sorted by ParametreIndex,
        /// so the panels and EkranParametreListesi share that order. Each row becomes a control set
        /// up from its columns; a malformed value in any int or decimal column throws out of the
        /// constructor.
        /// </summary>
        public ucCanBus()
        {
            // Must run first so that the XAML panels exist before controls are added to them.
            InitializeComponent();

            DataTable dataTable = DB.GetDataTable(@"SELECT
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
      ,[CanBusEkraniBoslukMiktari]
      ,[Liste]
      ,[RowCount]
      ,[TrueDeger]
      ,[FalseDeger]
  FROM [V_Parametre] 
  WHERE [CanBusEkrani] = 1 AND ParametreGizle = 0
  ORDER BY [ParametreIndex] ASC");

            foreach (DataRow row in dataTable.Rows)
            {
                // An unparsable object type leaves ParametreTuru at 0, so that row is built as a
                // read-only decimal; values outside 0 to 6 match no case, and such a row gets no
                // control and no list entry.
                _ = int.TryParse(row["ParametreTuruNesnesi"].ToString().Trim(), out int ParametreTuru);
                int ID = int.Parse(row["rowid"].ToString().Trim());
                int BoslukMiktari = int.Parse(row["CanBusEkraniBoslukMiktari"].ToString().Trim());
                // A zero spacing is raised to 1, so the smallest bottom gap is 10; for example, a
                // spacing of 3 gives 5 + 3 * 5 = 20 units below the control.
                if (BoslukMiktari == 0)
                {
                    BoslukMiktari = 1;
                }
                int BosluklarYeriAlti = 5 + (BoslukMiktari * 5);

                switch (ParametreTuru)
                {
                    case 0: // OkuDecimal = 0,
                        // The symbol text loses its line breaks and each ';' becomes a newline, so
                        // "V;mV" shows on two lines. Name embeds the row id, and Tag holds it as
                        // an int.
                        ucParametreOkuDecimal ucParametreOkuDecimal1 = new ucParametreOkuDecimal
                        {
                            Name = "Parametre" + ID.ToString(),
                            Tag = ID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(row["Scaling"].ToString().Trim()),
                            Custom_DataFormat = row["DataFormat"].ToString().Trim(),
                            Custom_MaxValue = decimal.Parse(row["MaxValue"].ToString().Trim()),
                            Custom_MinValue = decimal.Parse(row["MinValue"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, BosluklarYeriAlti),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };

                        // The list entry keeps the id, the object kind later used to pick the cast
                        // and the read or write method, the trimmed address text and the control
                        // itself.
                        EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuDecimal, row["Address"].ToString().Trim(), ucParametreOkuDecimal1));
                        WrapPanel_TabloAlani.Children.Add(ucParametreOkuDecimal1);
                        break;

                    case 1: // OkuYazDecimal = 1,
                        // Set up the same way as the read-only decimal, but this kind is also sent
                        // by Btn_DegerleriYaz_Click and is skipped by the continuous read loop.
                        ucParametreOkuYazDecimal ucParametreOkuYazDecimal1 = new ucParametreOkuYazDecimal
                        {
                            Name = "Parametre" + ID.ToString(),
                            Tag = ID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(row["Scaling"].ToString().Trim()),
                            Custom_DataFormat = row["DataFormat"].ToString().Trim(),
                            Custom_MaxValue = decimal.Parse(row["MaxValue"].ToString().Trim()),
                            Custom_MinValue = decimal.Parse(row["MinValue"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, BosluklarYeriAlti),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };

                        EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazDecimal, row["Address"].ToString().Trim(), ucParametreOkuYazDecimal1));
                        WrapPanel_TabloAlani.Children.Add(ucParametreOkuYazDecimal1);
                        break;

                    case 2: // OkuListe = 2,

                        // List controls also take their option text from the Liste column, split
                        // into lines on ';' in the same way as the symbol.
                        ucParametreOkuListe ucParametreOkuListe1 = new ucParametreOkuListe
                        {
                            Name = "Parametre" + ID.ToString(),
                            Tag = ID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Liste = row["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(row["Scaling"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, BosluklarYeriAlti),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };

                        EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuListe, row["Address"].ToString().Trim(), ucParametreOkuListe1));
                        WrapPanel_TabloAlani.Children.Add(ucParametreOkuListe1);
                        break;

                    case 3: // OkuYazListe = 3,

                        // The writable list gets no symbol, data type or scaling, only its options
                        // and its address.
                        ucParametreOkuYazListe ucParametreOkuYazListe1 = new ucParametreOkuYazListe
                        {
                            Name = "Parametre" + ID.ToString(),
                            Tag = ID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Liste = row["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Margin = new Thickness(0, 0, 0, BosluklarYeriAlti),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };

                        EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazListe, row["Address"].ToString().Trim(), ucParametreOkuYazListe1));
                        WrapPanel_TabloAlani.Children.Add(ucParametreOkuYazListe1);
                        break;

                    case 4: // YarimRadyalGrafik = 4,
                        // Gauge limits are widened to whole numbers, so a range of 0.5 to 99.2
                        // becomes 0 to 100. The raw spacing column goes to Custom_Double rather
                        // than the adjusted BoslukMiktari, and a fixed margin of 5 replaces the
                        // computed bottom gap.
                        ucParametreYarimRadyalOlcerOku ucYarimRadyal = new ucParametreYarimRadyalOlcerOku
                        {
                            Name = "Parametre" + ID.ToString(),
                            Tag = ID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling= double.Parse(row["Scaling"].ToString().Trim()),
                            Custom_DataFormat = row["DataFormat"].ToString().Trim(),
                            Custom_MinValue = Math.Floor(double.Parse(row["MinValue"].ToString().Trim())),
                            Custom_MaxValue = Math.Ceiling(double.Parse(row["MaxValue"].ToString().Trim())),
                            Custom_Double = double.Parse(row["CanBusEkraniBoslukMiktari"].ToString().Trim()),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(5)
                        };

                        // Gauges go to the graphics panel, not the table panel.
                        WrapPanel_GrafikAlani.Children.Add(ucYarimRadyal);
                        EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.YarimRadyalGrafik, row["Address"].ToString(), ucYarimRadyal));
                        break;

                    case 6: // OkuYazCheckBox = 6,

                    // The checkbox control takes the integer values for its true and false states
                    // from the TrueDeger and FalseDeger columns.
                    ucParametreCheckBoxStatus ucParametreCheckBox1 = new ucParametreCheckBoxStatus
                        {
                            Name = "Parametre" + ID.ToString(),
                            Tag = ID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_TrueDeger = int.Parse(row["TrueDeger"].ToString()),
                            Custom_FalseDeger = int.Parse(row["FalseDeger"].ToString()),
                            Margin = new Thickness(0, 0, 0, BosluklarYeriAlti),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };

                        EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazCheckBox, row["Address"].ToString().Trim(), ucParametreCheckBox1));
                        WrapPanel_TabloAlani.Children.Add(ucParametreCheckBox1);
                        break;

                    case 5: // OkuYazRadyal = 5,
                        // Set up like the gauge, with floored and ceiled limits, but with
                        // Custom_OkuGizle set to true and no Custom_Double.
                        ucParametreSpeedLevel ucParametreOkuYazRadyal1 = new ucParametreSpeedLevel
                        {
                            Name = "Parametre" + ID.ToString(),
                            Tag = ID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = double.Parse(row["Scaling"].ToString().Trim()),
                            Custom_DataFormat = row["DataFormat"].ToString().Trim(),
                            Custom_MinValue = Math.Floor(double.Parse(row["MinValue"].ToString().Trim())),
                            Custom_MaxValue = Math.Ceiling(double.Parse(row["MaxValue"].ToString().Trim())),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Custom_OkuGizle = true,                            
                            Margin = new Thickness(5)
                        };

                        WrapPanel_GrafikAlani.Children.Add(ucParametreOkuYazRadyal1);
                        EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazRadyal, row["Address"].ToString(), ucParametreOkuYazRadyal1));

                        break;
                }
            }
        }

        /// <summary>
        /// Applies the current driver's selections to the screen: each non-gauge control is visible
        /// only when its Secim value for csGenel.SurucuId is 1. The ids of shown controls are
        /// gathered into a comma-prefixed string, for example ",12,15", which decides whether the
        /// write button appears.
        /// </summary>
        public void EkraniGuncelle()
        {
            string SecilenId = "";

            // Her parametre deðerinin nesnesinin görünümünü ayarlýyor
            for (int i = 0; i < EkranParametreListesi.Count; i++)
            {
                // Grafikler hariç
                if (EkranParametreListesi[i].ParametreNesneTuru != ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    int ID = EkranParametreListesi[i].ID;
                    // Only positive ids are looked up. The speed-level controls share the graphics
                    // panel but are not excluded above, so their visibility also follows the
                    // selection table.
                    if (ID > 0)
                    {
                        object o_Secim = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = " + csGenel.SurucuId.ToString() + " AND [ParametreId] = " + ID.ToString(), "Secim");
                        // A null result is treated as 0, meaning not selected.
                        o_Secim ??= 0;
                        bool Secim = o_Secim.ToString() == "1";

                        // The cast to UserControl gives access to Visibility whatever the concrete
                        // control kind is.
                        UserControl UC = (UserControl)EkranParametreListesi[i].Nesne;
                        if (Secim) // Seçiliyse Göster
                        {
                            UC.Visibility = Visibility.Visible;
                            SecilenId += "," + ID;
                        }
                        else // Seçili deðilse Gösterme
                        {
                            UC.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }

            // Yaz butonunun görünür veya görünmez yapýyor
            if (SecilenId.Length > 0)
            {
                // Substring drops the leading comma, turning ",12,15" into "12,15" for the IN
                // list; the count covers only object types 1 and 3, the two kinds the write button
                // sends.
                object o_VarMi = DB.GetValue("SELECT COUNT([rowid]) AS SONUC FROM [T_Parametre] WHERE ([ParametreTuruNesnesi] = 1 OR [ParametreTuruNesnesi] = 3) AND [rowid] IN (" + SecilenId.Substring(1, SecilenId.Length - 1) + ")", "SONUC");
                o_VarMi ??= 0;

                if (int.Parse(o_VarMi.ToString()) > 0)
                {
                    Btn_DegerleriYaz.Visibility = Visibility.Visible;
                }
                else
                {
                    Btn_DegerleriYaz.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // With nothing selected there is nothing to write, so the button is hidden without
                // a query.
                Btn_DegerleriYaz.Visibility = Visibility.Collapsed;
            }

            // Starts a full read of every control without awaiting it, so the method returns at
            // once and values fill in as each read completes; exceptions from the discarded task
            // are not observed here.
            _ = DegerleriOku(false, true);
        }

        /// <summary>
        /// Refreshes visibility and values each time the control is loaded, then starts the
        /// continuous loop on a thread-pool task unless it is already marked as running.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            EkraniGuncelle();

            if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
            {
                SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
                _cancellationTokenSource = new CancellationTokenSource();
                Task.Run(() => Work1Async(_cancellationTokenSource.Token));
            }
        }

        /// <summary>
        /// Stops the loop when the control is unloaded; clearing the state also makes Work1Async
        /// return at its next check, even if it is between reads rather than inside its delay.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_cancellationTokenSource != null && SeriOkuDurumu != SeriPortOkumaDurumu.Calismiyor)
            {
                _cancellationTokenSource.Cancel();
                SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
            }
        }
        /// <summary>
        /// Exposes the loop state; DegerleriOku uses it to decide whether a failed read should
        /// switch the loop off.
        /// </summary>
        public SeriPortOkumaDurumu SurekliOkuCalisiyorMu()
        {
            return SeriOkuDurumu;
        }

        /// <summary>
        /// Reads device values control by control in list order, pausing after each one. With
        /// toggleSW set (the loop), the writable decimal and both list kinds are skipped and the
        /// rest are read; with toggleSW false and readAllStatus true, every kind is read; with both
        /// false, nothing is read. Visibility is not checked, so hidden controls are read too.
        /// </summary>
        private async Task DegerleriOku(bool toggleSW, bool readAllStatus)
        {

            foreach (var item in EkranParametreListesi)
            {

                if (toggleSW) // Sürekli oku aktifse toggle edilen parametreleri okumaz
                {
                    if (item.ParametreNesneTuru == ParametreNesneTurleri.OkuYazDecimal || item.ParametreNesneTuru == ParametreNesneTurleri.OkuListe || item.ParametreNesneTuru == ParametreNesneTurleri.OkuYazListe)  // Aktif edilen nesneleri okumasýn, haberleþmede problemlere neden oluyor
                    {
                        continue;
                    }

                }

                bool RetVal = false;
                switch (item.ParametreNesneTuru)
                {
                    // UC'nin verilerini oku
                    case ParametreNesneTurleri.OkuDecimal: // OkuDecimal = 0,
                        if (toggleSW || readAllStatus)
                        {
                            RetVal = await ((ucParametreOkuDecimal)item.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazDecimal: // OkuYazDecimal = 1,
                        if (!toggleSW && readAllStatus)
                        {
                            RetVal = await ((ucParametreOkuYazDecimal)item.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuListe: // OkuListe = 2,
                        if (toggleSW || readAllStatus)
                        {
                            RetVal = await ((ucParametreOkuListe)item.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazListe: // OkuYazListe = 3,
                        if (!toggleSW && readAllStatus)
                        {
                            RetVal = await ((ucParametreOkuYazListe)item.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.YarimRadyalGrafik: // YarimRadyalGrafik = 4,
                        if (toggleSW || readAllStatus)
                        {
                            RetVal = await ((ucParametreYarimRadyalOlcerOku)item.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazRadyal: // OkuYazRadyal = 5,
                        if (toggleSW || readAllStatus)
                        {
                            RetVal = await ((ucParametreSpeedLevel)item.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazCheckBox: // OkuYazCheckBox = 6,
                        if (toggleSW || readAllStatus)
                        {
                            RetVal = await ((ucParametreCheckBoxStatus)item.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                }

                // RetVal stays false when no read ran, so with both flags false every item counts
                // as a failure. A failure while the loop runs calls the toggle, which, finding it
                // running, marks it stopped and cancels its token.
                if (RetVal == false)
                {
                    if (SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor)
                    {
                        Btn_DegerleriSurekliOku_Click();
                    }
                }

                // This pause follows every item that reaches the switch; items skipped by continue
                // above move on without it.
                await Task.Delay(csGenel.GenelDegerOkuAraligiSleepSuresi);
            }
        }
        /// <summary>
        /// Body of the continuous read: it repeats a loop-mode read, then sleeps for
        /// GenelDegerOkuSleepSuresi, until the token is cancelled or SeriOkuDurumu is set to not
        /// running by the toggle, by unload or by a failed read.
        /// </summary>
        private async Task Work1Async(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
                {
                    return;
                }

                try
                {
                    await DegerleriOku(true, false);
                }
                catch (Exception ex)
                {
                    // An exception stops the loop by clearing the state, which the next pass sees
                    // before it returns. The message goes through Dispatcher.Invoke because this
                    // code runs on a thread-pool thread started with Task.Run.
                    if (SeriOkuDurumu == SeriPortOkumaDurumu.Calisiyor)
                        SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
                    // The cause is shown in the status line.
                    Dispatcher.Invoke(() => wAnaSayfa.CatchErrorStatus(ex.Message, false));
                }

                try
                {
                    // Passing the token lets a cancel end the wait at once with
                    // OperationCanceledException, which is caught to leave the loop.
                    await Task.Delay(csGenel.GenelDegerOkuSleepSuresi, token);
                }
                catch (OperationCanceledException)
                {
                    break; // Task iptal edildiðinde döngüden çýk
                }
            }
        }

        /// <summary>
        /// Manual read of every control: the same full read that EkraniGuncelle starts, but
        /// awaited.
        /// </summary>
        private async void Btn_DegerleriOku_Click(object sender, RoutedEventArgs e)
        {
            await DegerleriOku(false, true);
        }

        /// <summary>
        /// Toggles the loop. Starting creates a fresh token source and runs Work1Async on the
        /// thread pool. Stopping clears the state before cancelling, so the loop exits whether it
        /// is waiting or about to begin another pass. DegerleriOku also calls this to stop the loop
        /// after a failed read.
        /// </summary>
        public void Btn_DegerleriSurekliOku_Click()
        {
            if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
            {
                SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
                _cancellationTokenSource = new CancellationTokenSource();
                Task.Run(() => Work1Async(_cancellationTokenSource.Token));
            }
            else
            {
                SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
                _cancellationTokenSource?.Cancel();
            }
        }

        private async void Btn_DegerleriYaz_Click(object sender, RoutedEventArgs e)
        {
            // Starts true, so kinds that are not written leave the check below passing.
            bool RetVal = true;
            foreach (var item in EkranParametreListesi)
            {
                // A parameter hidden for this driver is not written.
                if (((UserControl)item.Nesne).Visibility != Visibility.Visible)
                {
                    continue;
                }
                // UC'nin deðerlerini yaz
                switch (item.ParametreNesneTuru)
                {

                    case ParametreNesneTurleri.OkuYazDecimal: // OkuYazDecimal = 1,
                        RetVal = await ((ucParametreOkuYazDecimal)item.Nesne).Custom_CihazaDegeriYazAsync();
                        break;
                    case ParametreNesneTurleri.OkuYazListe: // OkuYazListe = 3,
                        RetVal = await ((ucParametreOkuYazListe)item.Nesne).Custom_CihazaDegeriYazAsync();
                        break;

                }

                // The first failed write ends the whole batch, so later parameters keep their
                // device values. After each visible item, written or not,
                // GenelDegerYazmaAraligiSleepSuresi passes before the next one.
                if (!RetVal)
                {
                    return;
                }
                else
                {
                    await Task.Delay(csGenel.GenelDegerYazmaAraligiSleepSuresi);
                }

            }
        }

    }
}
