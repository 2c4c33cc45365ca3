/*
 * Builds a parameter screen from database rows and keeps its controls in step with a device. The
 * constructor creates one control per row according to its object kind and records each in
 * EkranParametreListesi with its id, kind and address. On load, EkraniGuncelle shows or hides each
 * control by the current driver's selection, sets the write button and starts a full read. A
 * background loop then reads the polled kinds again and again, after first waiting for that full
 * read. It ends when the control unloads, the toggle stops it, or a read fails. SeriOkuDurumu and
 * the token source are shared by the UI handlers and the loop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BRIRAVAN
{
    public partial class ucModBus : UserControl
    {
        // CancellationTokenSource for the long-running task.
        private CancellationTokenSource _cancellationTokenSource;
        // EkraniGuncelle's full read, which the polling loop waits for before its first pass.
        private Task IlkOkuma = Task.CompletedTask;

        // Okunacak parametre objeleri içinde ID değeri yer almaktadır.
        private readonly List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>(); 

        // SeriPort okuma durumu
        private SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;


        /// <summary>
        /// Reads the rows marked for this screen and not hidden, in ParametreIndex order, so
        /// controls appear in that order within each panel. Kinds 4 and 5 go to the graphic panel
        /// and the others go to the table panel. Each panel is collapsed when nothing lands in it.
        /// </summary>
        public ucModBus()
        {
            // The panels named in XAML exist only after this call, and the loop below adds to
            // them.
            this.InitializeComponent();

            string QStr;
            DataTable dt;

            QStr = @"SELECT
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
      ,[ModBusEkraniBoslukMiktari]
      ,[Liste]
      ,[RowCount]
      ,[TrueDeger]
      ,[FalseDeger]
  FROM [V_Parametre] 
  WHERE [ModBusEkrani] = 1 AND ParametreGizle = 0
  ORDER BY [ParametreIndex] ASC";

            // Columns are read by name below, so the query's column list and this loop must stay
            // in step.
            dt = DB.GetDataTable(QStr);

            // DataTable'ı döngü ile sırasıyla işlemek için
            foreach (DataRow row in dt.Rows)
            {
                int parametreTuruNesnesi = 0;
                // A missing or non-numeric kind leaves 0, so such a row becomes a read-only
                // decimal control.
                int.TryParse(row["ParametreTuruNesnesi"].ToString().Trim(), out parametreTuruNesnesi);

                // Unlike the kind, these use int.Parse, so an empty or non-numeric id or spacing
                // column throws out of the constructor and the screen is not built.
                int paramID = int.Parse(row["rowid"].ToString().Trim());
                int bosluk = int.Parse(row["ModBusEkraniBoslukMiktari"].ToString().Trim());

                // A spacing of 0 is treated as 1, so the smallest bottom margin is 10.
                if (bosluk == 0)
                {
                    bosluk = 1;
                }

                // For example, spacing 3 gives 5 + 15 = 20 pixels below the control. Only the
                // table-panel controls use this margin.
                int borderBottom = 5 + (bosluk * 5);

                // Kinds outside 0 to 6 hit default and get neither a control nor a list entry, so
                // later loops never see them. The order of the case labels changes nothing.
                switch (parametreTuruNesnesi)
                {
                    default:
                        break;
                    case 0:
                        // The symbol text drops CR LF pairs and turns each semicolon into a line
                        // break, so "V;max\r\n" shows as the two lines "V" and "max". Address,
                        // scaling, min and max use Parse and throw on empty or non-numeric values.
                        ucParametreOkuDecimal parameOkudecimal = new ucParametreOkuDecimal()
                        {
                            Name = "Parametre" + paramID.ToString(),
                            Tag = paramID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n","").Replace(';', '\n'),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(row["Scaling"].ToString().Trim()),
                            Custom_DataFormat = row["DataFormat"].ToString().Trim(),
                            Custom_MaxValue = decimal.Parse(row["MaxValue"].ToString().Trim()),
                            Custom_MinValue = decimal.Parse(row["MinValue"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, borderBottom),
                            HorizontalAlignment = HorizontalAlignment.Left,
                        };


                       
                        // The list entry keeps the control as Nesne together with its kind, and
                        // DegerleriOku and the write handler switch on that kind to cast it back.
                        // The kind given here must match the control type, or that cast throws.
                        EkranParametreListesi.Add(new EkranParametresi(paramID, ParametreNesneTurleri.OkuDecimal, row["Address"].ToString().Trim(), parameOkudecimal));

                        WrapPanel_TabloAlani.Children.Add(parameOkudecimal);
                        break;
                    case 1:
                        // Same fields as kind 0, but this is the editable decimal that the write
                        // button sends to the device.
                        ucParametreOkuYazDecimal parametreOkuYazDecimal = new ucParametreOkuYazDecimal()
                        {
                            Name = "Parametre" + paramID.ToString(),
                            Tag = paramID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(row["Scaling"].ToString().Trim()),
                            Custom_DataFormat = row["DataFormat"].ToString().Trim(),
                            Custom_MaxValue = decimal.Parse(row["MaxValue"].ToString().Trim()),
                            Custom_MinValue = decimal.Parse(row["MinValue"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, borderBottom),
                            HorizontalAlignment = HorizontalAlignment.Left,
                        };


                   
                        EkranParametreListesi.Add(new EkranParametresi(paramID, ParametreNesneTurleri.OkuYazDecimal, row["Address"].ToString().Trim(), parametreOkuYazDecimal));

                        WrapPanel_TabloAlani.Children.Add(parametreOkuYazDecimal);
                        break;
                    case 2:
                        // Read-only list control. Liste gets the same CR LF removal and
                        // semicolon-to-line-break treatment as the symbol.
                        ucParametreOkuListe parametreOkuListe = new ucParametreOkuListe()
                        {
                            Name = "Parametre" + paramID.ToString(),
                            Tag = paramID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Liste = row["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(row["Scaling"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, borderBottom),
                            HorizontalAlignment = HorizontalAlignment.Left,
                        };

       
                        EkranParametreListesi.Add(new EkranParametresi(paramID, ParametreNesneTurleri.OkuListe, row["Address"].ToString().Trim(), parametreOkuListe));

                        WrapPanel_TabloAlani.Children.Add(parametreOkuListe);
                        break;
                    case 3:
                        // Editable list control. It takes no symbol, data type, scaling or data
                        // format, only its list text and address.
                        ucParametreOkuYazListe parametreOkuYazListe = new ucParametreOkuYazListe()
                        {
                            Name = "Parametre" + paramID.ToString(),
                            Tag = paramID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Liste = row["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Margin = new Thickness(0, 0, 0, borderBottom),
                            HorizontalAlignment = HorizontalAlignment.Left,
                        };
                     

                        EkranParametreListesi.Add(new EkranParametresi(paramID, ParametreNesneTurleri.OkuYazListe, row["Address"].ToString().Trim(), parametreOkuYazListe));

                        WrapPanel_TabloAlani.Children.Add(parametreOkuYazListe);
                        break;
                    case 4:
                        // Gauge control built with double values. The minimum is rounded down and
                        // the maximum up, so 1.5 to 9.2 becomes a range of 1 to 10. It uses a
                        // fixed margin of 5 and ignores the spacing column.
                        ucParametreYarimRadyalOlcerOku parametreYarimradyal = new ucParametreYarimRadyalOlcerOku()
                        {
                            Name = "Parametre" + paramID.ToString(),
                            Tag = paramID,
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
                            Margin = new Thickness(5),
                        };

                        // The gauge goes to the graphic panel. Its kind is skipped by
                        // EkraniGuncelle, so driver selection never hides a gauge.
                        WrapPanel_GrafikAlani.Children.Add(parametreYarimradyal);

                        EkranParametreListesi.Add(new EkranParametresi(paramID, ParametreNesneTurleri.YarimRadyalGrafik, row["Address"].ToString(), parametreYarimradyal));
                        break;
                    case 6:
                        // Checkbox control. TrueDeger and FalseDeger are parsed as integers, and
                        // an empty value throws.
                        ucParametreCheckBoxStatus parametreCheckBox = new ucParametreCheckBoxStatus()
                        {
                            Name = "Parametre" + paramID.ToString(),
                            Tag = paramID,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_TrueDeger = int.Parse(row["TrueDeger"].ToString()),
                            Custom_FalseDeger = int.Parse(row["FalseDeger"].ToString()),
                            Margin = new Thickness(0, 0, 0, borderBottom),
                            HorizontalAlignment = HorizontalAlignment.Left,
                        };


                        // Recorded under the OkuYazCheckBox kind, which the polling pass reads but
                        // the write button does not write.
                        EkranParametreListesi.Add(new EkranParametresi(paramID, ParametreNesneTurleri.OkuYazCheckBox, row["Address"].ToString().Trim(), parametreCheckBox));

                        WrapPanel_TabloAlani.Children.Add(parametreCheckBox);
                        break;
                    case 5:
                        // Kind 5 builds the speed-level control with the same floor and ceiling
                        // rounding as the gauge and with Custom_OkuGizle set. It is recorded as
                        // OkuYazRadyal and, unlike the gauge, is shown or hidden by driver
                        // selection.
                        ucParametreSpeedLevel parametreOkuYazRadyal = new ucParametreSpeedLevel()
                        {
                            Name = "Parametre" + paramID.ToString(),
                            Tag = paramID,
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
                            Margin = new Thickness(5),
                        };

                        WrapPanel_GrafikAlani.Children.Add(parametreOkuYazRadyal);

                        EkranParametreListesi.Add(new EkranParametresi(paramID, ParametreNesneTurleri.OkuYazRadyal, row["Address"].ToString(), parametreOkuYazRadyal));
                        break;
                }
            }

            // The table panel takes space only if at least one control was added to it.
            if (WrapPanel_TabloAlani.Children.Count > 0)
            {
                WrapPanel_TabloAlani.Visibility = Visibility.Visible;
            }
            else
            {
                WrapPanel_TabloAlani.Visibility = Visibility.Collapsed;
            }

            // Same rule for the graphic panel.
            if (WrapPanel_GrafikAlani.Children.Count <= 0)
            {
                WrapPanel_GrafikAlani.Visibility = Visibility.Collapsed;
            }
            else
            {
                WrapPanel_GrafikAlani.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Applies the current driver's selection to the screen and then starts a full read. Each
        /// non-gauge parameter with a positive id is looked up in T_CihazParametreEslesme for
        /// csGenel.SurucuId. A missing row counts as 0, and only the value 1 makes the control
        /// visible. The selected ids are collected into a comma list for the write-button query.
        /// </summary>
        public void EkraniGuncelle()
        {
            string paramIDList = "";
            object result;

            for (int i = 0; i < EkranParametreListesi.Count; i++)
            {
                if (EkranParametreListesi[i].ParametreNesneTuru == ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    continue;
                }

                int paramID = EkranParametreListesi[i].ID;

                // Ids of 0 or less get no lookup and keep whatever visibility they already have.
                if (paramID <= 0)
                {
                    continue;
                }

                // The ids are integers joined into the SQL text, and one query runs per parameter.
                result = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = " + csGenel.SurucuId.ToString() + " AND [ParametreId] = " + paramID.ToString(), "Secim");


                if (result == null)
                {
                    result = 0;
                }

                // Any value other than "1", including the 0 from a missing row, hides the control.
                bool secim = result.ToString() == "1";

                UserControl kontrol = (UserControl)EkranParametreListesi[i].Nesne;

                if (secim)
                {
                    kontrol.Visibility = Visibility.Visible;
                    // Each selected id adds a leading comma, so ids 12 and 15 build ",12,15". The
                    // Substring below drops the first comma to give "12,15".
                    paramIDList += ("," + paramID.ToString());
                }
                else
                {
                    kontrol.Visibility = Visibility.Collapsed;
                }
            }


            // Degerleri cihaza yaz butonu
            if (paramIDList.Length > 0)
            {
                // Counts the selected parameters of type 1 or 3, the editable decimal and the
                // editable list. When nothing is selected, the button is hidden below.
                result = DB.GetValue("SELECT COUNT([rowid]) AS SONUC FROM [T_Parametre] WHERE ([ParametreTuruNesnesi] = 1 OR [ParametreTuruNesnesi] = 3) AND [rowid] IN (" + paramIDList.Substring(1, paramIDList.Length - 1)+ ")", "SONUC");

                // A null count is treated as zero, which hides the button.
                if (result == null)
                {
                    result = 0;
                }

                if (int.Parse(result.ToString()) > 0)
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
                // With no selected parameter nothing can be written, so the button is hidden.
                Btn_DegerleriYaz.Visibility = Visibility.Collapsed;
            }

            

            // Degerleri oku
            IlkOkuma = DegerleriOku(false, true);


        }

        /// <summary>
        /// EkraniGuncelle runs first so IlkOkuma holds the new full read before the loop starts and
        /// awaits it. The state check keeps a repeated Loaded event from starting a second loop
        /// while one is running.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.EkraniGuncelle();

            if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
            {
                // Sürekli okumaya başla...
                SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
                // A new token source is made for each start, so a token cancelled by an earlier
                // unload does not end the new loop at once.
                _cancellationTokenSource = new CancellationTokenSource();
                // The loop runs on the thread pool and the task is not kept. It ends through the
                // token or the state flag.
                var workTask = Task.Run(() => Work1Async(_cancellationTokenSource.Token));
            }
        }

        /// <summary>
        /// Cancelling the token ends the loop's wait between passes at once, but a pass already
        /// under way still finishes its reads first.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Ekrandan ayrılırken sürekli okumayı iptal et...
            if (_cancellationTokenSource != null && SeriOkuDurumu != SeriPortOkumaDurumu.Calismiyor)
            {
                _cancellationTokenSource.Cancel();
                // Setting the flag as well lets the next Loaded start a fresh loop.
                SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
            }
        }

        /// <summary>
        /// DegerleriOku reads this to decide whether a failed read should stop polling.
        /// </summary>
        public SeriPortOkumaDurumu SurekliOkuCalisiyorMu()
        {
            return SeriOkuDurumu;
        }

        /// <summary>
        /// Reads device values into the controls one by one, in list order, pausing for
        /// GenelDegerOkuAraligiSleepSuresi after each read. With toggleSW true (a polling pass),
        /// the editable decimal and both list kinds are skipped and the rest are read. With
        /// toggleSW false and readAllStatus true (a full read), every kind is read. The reads do
        /// not check control visibility, so hidden controls are read as well.
        /// </summary>
        private async Task DegerleriOku(bool toggleSW, bool readAllStatus)
        {
            bool sonuc;



            for (int i = 0; i < EkranParametreListesi.Count; i++)
            {
                // Sürekli okumada yazılabilir ve liste parametreleri okunmaz...
                if (toggleSW && (EkranParametreListesi[i].ParametreNesneTuru == ParametreNesneTurleri.OkuYazDecimal || EkranParametreListesi[i].ParametreNesneTuru == ParametreNesneTurleri.OkuListe || EkranParametreListesi[i].ParametreNesneTuru == ParametreNesneTurleri.OkuYazListe))
                {
                    // A skipped entry also skips the pause, so a pass waits only after the
                    // controls it actually reads.
                    continue;
                }

                // Reset for each entry so one control's result never carries over to the next.
                sonuc = false;

                switch (EkranParametreListesi[i].ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuDecimal:
                        // These bool operators do not short-circuit, but on plain bools they give
                        // the same result as || and &&.
                        if (toggleSW | readAllStatus)
                        {
                            sonuc = await ((ucParametreOkuDecimal)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }

                        break;
                    case ParametreNesneTurleri.OkuYazDecimal:
                        // Editable kinds are read only in a full read and never while polling, so
                        // the polling loop never refreshes them.
                        if (!toggleSW & readAllStatus)
                        {
                            sonuc = await ((ucParametreOkuYazDecimal)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }

                        break;
                    case ParametreNesneTurleri.OkuListe:
                        if (toggleSW | readAllStatus)
                        {
                            sonuc = await ((ucParametreOkuListe)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }

                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        if (!toggleSW & readAllStatus)
                        {
                            sonuc = await ((ucParametreOkuYazListe)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }

                        break;
                    case ParametreNesneTurleri.YarimRadyalGrafik:
                        if (toggleSW | readAllStatus)
                        {
                            sonuc = await ((ucParametreYarimRadyalOlcerOku)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazRadyal:
                        if (toggleSW | readAllStatus)
                        {
                            sonuc = await ((ucParametreSpeedLevel)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazCheckBox:
                        if (toggleSW | readAllStatus)
                        {
                            sonuc = await ((ucParametreCheckBoxStatus)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;

                    default:
                        break;
                }



                // A failed read while polling is on calls the toggle, which sees the running
                // state, sets it to not running and cancels the token, ending the loop. This also
                // holds during a full read started by EkraniGuncelle or the read button. When
                // polling is off, a failure is ignored and the remaining controls are still read.
                if (!sonuc && SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor)
                {
                    this.Btn_DegerleriSurekliOku_Click();
                }

                // Spaces consecutive device requests. It takes no token, so a cancelled loop still
                // finishes its pass.
                await Task.Delay(csGenel.GenelDegerOkuAraligiSleepSuresi);
            }
        }

        /// <summary>
        /// Runs the polling loop: after the initial full read, it runs polling passes of
        /// DegerleriOku separated by GenelDegerOkuSleepSuresi. It continues until the token is
        /// cancelled or SeriOkuDurumu becomes not running.
        /// </summary>
        private async Task Work1Async(CancellationToken token)
        {
            // The full read of EkraniGuncelle ends first, so the two do not query the device
            // together; its exception ends polling as a failed pass does.
            try
            {
                await IlkOkuma;
            }
            catch (Exception ex)
            {
                // Setting the flag makes the loop below exit on its first check, so no polling
                // pass runs.
                SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
                // The message goes through the Dispatcher because this code runs on a thread-pool
                // thread, not the UI thread.
                Dispatcher.Invoke(() => wAnaSayfa.CatchErrorStatus(ex.Message, false));
            }

            while (!token.IsCancellationRequested)
            {
                // The flag lets the toggle, a failed read or an exception stop the loop even when
                // the token was not cancelled.
                if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
                {
                    break;
                }

                try
                {
                    await this.DegerleriOku(true, false);
                }
                catch (Exception ex)
                {
                    // An exception ends polling through the state flag and is shown in the status
                    // line. The loop still runs the delay below before it checks the state and
                    // exits.
                    if (SeriOkuDurumu == SeriPortOkumaDurumu.Calisiyor)
                    {
                        SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
                    }
                    Dispatcher.Invoke(() => wAnaSayfa.CatchErrorStatus(ex.Message, false));
                }

                try
                {
                    // Cancelling the token makes this wait throw at once, so an unload stops the
                    // loop without waiting out the pause.
                    await Task.Delay(csGenel.GenelDegerOkuSleepSuresi, token);
                }
                catch (OperationCanceledException)
                {
                    // Task cancelled (görev iptal edilirse)
                    break;

                }
            }
        }

        /// <summary>
        /// Runs a full read on request. As an async void handler, its exceptions are not caught by
        /// the polling loop's handler.
        /// </summary>
        private async void Btn_DegerleriOku_Click(object sender, RoutedEventArgs e)
        {
            await this.DegerleriOku(false, true);
        }

        /// <summary>
        /// Toggles polling. From not running, it marks the state running and starts a new loop with
        /// a fresh token source. Otherwise it marks the state not running and cancels the current
        /// token. It is public and parameterless because DegerleriOku calls it to stop polling
        /// after a failed read.
        /// </summary>
        public void Btn_DegerleriSurekliOku_Click()
        {
            if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
            {
                // Sürekli okumayı başlat...
                SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
                _cancellationTokenSource = new CancellationTokenSource();
                var workTask = Task.Run(() => Work1Async(_cancellationTokenSource.Token));
            }
            else
            {
                // Sürekli okumayı durdur...
                SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
                _cancellationTokenSource?.Cancel();
            }
        }

        /// <summary>
        /// Writes the visible editable controls to the device in list order and stops at the first
        /// write that reports failure, so later controls are then not written.
        /// </summary>
        private async void Btn_DegerleriYaz_Click(object sender, RoutedEventArgs e)
        {
            bool sonuc;

            for (int i = 0; i < EkranParametreListesi.Count; i++)
            {
                // A parameter hidden for this driver is not written.
                if (((UserControl)EkranParametreListesi[i].Nesne).Visibility != Visibility.Visible)
                {
                    continue;
                }
                // Starts true so kinds that are not written never stop the loop.
                sonuc = true;

                switch (EkranParametreListesi[i].ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuYazDecimal:
                        sonuc = await ((ucParametreOkuYazDecimal)EkranParametreListesi[i].Nesne).Custom_CihazaDegeriYazAsync();
                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        sonuc = await ((ucParametreOkuYazListe)EkranParametreListesi[i].Nesne).Custom_CihazaDegeriYazAsync();
                        break;
                    default:
                        break;
                    
                }

                if(!sonuc)
                {
                    break;
                }

                // The pause follows every visible control, including kinds that were not written.
                await Task.Delay(csGenel.GenelDegerYazmaAraligiSleepSuresi);
            }
        }
    }
}
