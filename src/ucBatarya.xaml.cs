/*
 * Builds a parameter screen from the database rows marked for this screen, creating one control
 * per row whose object type is known and placing it either in the table panel or in the graph
 * panel, while recording it in EkranParametreListesi. EkraniGuncelle shows or collapses each
 * non-gauge control according to the current driver's selection, decides whether the write button
 * is shown, and starts a full read. DegerleriOku walks the list in order and asks each control to
 * read its device value, pausing between parameters. The same method serves one-shot reads and the
 * continuous loop in work1, which runs on its own thread and is started and stopped through
 * Btn_DegerleriSurekliOku_Click using the shared SeriOkuDurumu and SeriOku fields.
 * Btn_DegerleriYaz_Click writes the visible read/write decimal and list entries one at a time and
 * stops at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BRIRAVAN
{
    public partial class ucBatarya : UserControl
    {
        /// <summary>
        /// The current continuous-read worker. work1 compares itself with this field, so a worker
        /// that has been replaced by a newer start leaves its loop at the next check.
        /// </summary>
        Thread SeriOku;
        /// <summary>
        /// Filled once in the constructor in ParametreIndex order, and read in that same order by
        /// every visibility, read and write pass. Each entry's Nesne is cast back to the concrete
        /// control type that matches its ParametreNesneTuru.
        /// </summary>
        readonly List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>();
        /// <summary>
        /// Shared between the UI thread and the worker. It stays Calisiyor while continuous reading
        /// should go on, and setting it to Calismiyor makes work1 stop before its next pass.
        /// </summary>
        SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;

        public ucBatarya()
        {
            InitializeComponent();

            // Only rows flagged for this screen and not hidden are returned, sorted by
            // ParametreIndex. Controls are therefore added to the panels and the list in that
            // order.
            foreach (DataRow row in DB.GetDataTable("SELECT\r\n" +
                "       [rowid]\r\n" +
                "      ,[ParametreIndex]\r\n" +
                "      ,[ParametreTuruNesnesi]\r\n" +
                "      ,[ParametreAdi]\r\n" +
                "      ,[Sembol]\r\n" +
                "      ,[DataFormat]\r\n" +
                "      ,[Address]\r\n" +
                "      ,[ParametreDataType]\r\n" +
                "      ,[Scaling]\r\n" +
                "      ,[MinValue]\r\n" +
                "      ,[MaxValue]\r\n" +
                "      ,[BataryaEkraniBoslukMiktari]\r\n" +
                "      ,[Liste]\r\n" +
                "      ,[RowCount]\r\n" +
                "      ,[TrueDeger]\r\n" +
                "      ,[FalseDeger]\r\n" +
                "  FROM [V_Parametre] \r\n" +
                "  WHERE [BataryaEkrani] = 1 AND ParametreGizle = 0\r\n" +
                "  ORDER BY [ParametreIndex] ASC").Rows)
            {
                // TryParse leaves typeVal at 0 when the column is empty or not numeric. A value
                // that matches no case below creates no control and no list entry.
                int.TryParse(row["ParametreTuruNesnesi"].ToString().Trim(), out int typeVal);
                // rowid must parse. It is used as the control's Name suffix, its Tag and the list
                // ID, and EkraniGuncelle later uses it to look up the selection.
                int id = int.Parse(row["rowid"].ToString().Trim());

                // Zero spacing is treated as 1, so the bottom margin is 5 + 5·n. Both 0 and 1 give
                // 10, and 3 gives 20. The two graph-panel controls ignore this value and use a
                // uniform margin of 5.
                int boslukMiktari = int.Parse(row["BataryaEkraniBoslukMiktari"].ToString().Trim());
                if (boslukMiktari == 0) boslukMiktari = 1;
                int bosluk = 5 + (boslukMiktari * 5);

                switch (typeVal)
                {
                    case (int)ParametreNesneTurleri.OkuDecimal:
                        // Read-only decimal control. Sembol has its CRLFs removed and each ';'
                        // turned into a newline, so "V;A" shows on two lines. Scaling and limits
                        // are parsed as decimal, and any unparsable value throws out of the
                        // constructor.
                        ucParametreOkuDecimal ucOkuDecimal = new ucParametreOkuDecimal()
                        {
                            Name = "Parametre" + id.ToString(),
                            Tag = id,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(";", "\n"),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(row["Scaling"].ToString().Trim()),
                            Custom_DataFormat = row["DataFormat"].ToString().Trim(),
                            Custom_MaxValue = decimal.Parse(row["MaxValue"].ToString().Trim()),
                            Custom_MinValue = decimal.Parse(row["MinValue"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, bosluk),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };

                        EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuDecimal, row["Address"].ToString(), ucOkuDecimal));

                        WrapPanel_TabloAlani.Children.Add(ucOkuDecimal);
                        break;

                    case (int)ParametreNesneTurleri.OkuYazDecimal:
                        // Same setup as the read-only decimal control. This is one of only two
                        // kinds that Btn_DegerleriYaz_Click writes to the device.
                        ucParametreOkuYazDecimal ucOkuYazDecimal = new ucParametreOkuYazDecimal()
                        {
                            Name = "Parametre" + id.ToString(),
                            Tag = id,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(";", "\n"),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(row["Scaling"].ToString().Trim()),
                            Custom_DataFormat = row["DataFormat"].ToString().Trim(),
                            Custom_MaxValue = decimal.Parse(row["MaxValue"].ToString().Trim()),
                            Custom_MinValue = decimal.Parse(row["MinValue"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, bosluk),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };

                        EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazDecimal, row["Address"].ToString(), ucOkuYazDecimal));

                        WrapPanel_TabloAlani.Children.Add(ucOkuYazDecimal);
                        break;

                    case (int)ParametreNesneTurleri.OkuListe:
                        // Read-only list control. It also receives Liste with the same
                        // ';'-to-newline conversion, but takes no data format or min/max.
                        ucParametreOkuListe ucOkuListe = new ucParametreOkuListe()
                        {
                            Name = "Parametre" + id.ToString(),
                            Tag = id,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(";", "\n"),
                            Custom_Liste = row["Liste"].ToString().Trim().Replace("\r\n", "").Replace(";", "\n"),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(row["Scaling"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, bosluk),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };

                        EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuListe, row["Address"].ToString(), ucOkuListe));

                        WrapPanel_TabloAlani.Children.Add(ucOkuListe);
                        break;

                    case (int)ParametreNesneTurleri.OkuYazListe:
                        // Read/write list control. It takes Liste but no Sembol, and it is the
                        // other kind written by the write button.
                        ucParametreOkuYazListe ucOkuYazListe = new ucParametreOkuYazListe()
                        {
                            Name = "Parametre" + id.ToString(),
                            Tag = id,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Liste = row["Liste"].ToString().Trim().Replace("\r\n", "").Replace(";", "\n"),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(row["Scaling"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, bosluk),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };

                        EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazListe, row["Address"].ToString(), ucOkuYazListe));

                        WrapPanel_TabloAlani.Children.Add(ucOkuYazListe);
                        break;

                    case (int)ParametreNesneTurleri.YarimRadyalGrafik:
                        // Half-radial gauge, placed in the graph panel. The limits are widened to
                        // whole numbers, so 0.4 to 97.2 becomes 0 to 98. EkraniGuncelle skips this
                        // kind, so its visibility is never changed there.
                        ucParametreYarimRadyalOlcerOku ucYarimRadyal = new ucParametreYarimRadyalOlcerOku()
                        {
                            Name = "Parametre" + id.ToString(),
                            Tag = id,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(";", "\n"),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = Double.Parse(row["Scaling"].ToString().Trim()),
                            Custom_DataFormat = row["DataFormat"].ToString().Trim(),
                            Custom_MinValue = Math.Floor(double.Parse(row["MinValue"].ToString().Trim())),
                            Custom_MaxValue = Math.Ceiling(double.Parse(row["MaxValue"].ToString().Trim())),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(5),
                        };

                        EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.YarimRadyalGrafik, row["Address"].ToString(), ucYarimRadyal));

                        WrapPanel_GrafikAlani.Children.Add(ucYarimRadyal);
                        break;

                    case (int)ParametreNesneTurleri.OkuYazCheckBox:
                        // Checkbox control with integer true and false values. Only this case
                        // stores a trimmed address in the list entry.
                        ucParametreCheckBoxStatus ucOkuYazCheckBox = new ucParametreCheckBoxStatus()
                        {
                            Name = "Parametre" + id.ToString(),
                            Tag = id,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_TrueDeger = int.Parse(row["TrueDeger"].ToString()),
                            Custom_FalseDeger = int.Parse(row["FalseDeger"].ToString()),
                            Margin = new Thickness(0, 0, 0, bosluk),
                            HorizontalAlignment = HorizontalAlignment.Left,
                        };

                        EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazCheckBox, row["Address"].ToString().Trim(), ucOkuYazCheckBox));

                        WrapPanel_TabloAlani.Children.Add(ucOkuYazCheckBox);
                        break;

                    case (int)ParametreNesneTurleri.OkuYazRadyal:
                        // Speed-level control in the graph panel. It uses the same floored and
                        // ceiled range as the gauge and has Custom_OkuGizle set. It is added to
                        // the panel before the list, which affects nothing outside this case.
                        ucParametreSpeedLevel ucOkuYazRadyal = new ucParametreSpeedLevel()
                        {
                            Name = "Parametre" + id.ToString(),
                            Tag = id,
                            Custom_Index = row["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = row["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = row["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(";", "\n"),
                            Custom_Address = int.Parse(row["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(row["ParametreDataType"])),
                            Custom_Scaling = Double.Parse(row["Scaling"].ToString().Trim()),
                            Custom_DataFormat = row["DataFormat"].ToString().Trim(),
                            Custom_MinValue = Math.Floor(double.Parse(row["MinValue"].ToString().Trim())),
                            Custom_MaxValue = Math.Ceiling(double.Parse(row["MaxValue"].ToString().Trim())),
                            Custom_OkuGizle = true,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(5),
                        };

                        WrapPanel_GrafikAlani.Children.Add(ucOkuYazRadyal);
                        EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazRadyal, row["Address"].ToString(), ucOkuYazRadyal));

                        break;
                }
            }
        }

        /// <summary>
        /// For each non-gauge entry with a positive id, reads Secim for the current driver and that
        /// parameter. A missing row gives null, which is treated as 0, and only the text "1" makes
        /// the control visible. Each visible id is appended as ",id", for example ",3,7".
        /// </summary>
        public void EkraniGuncelle()
        {
            string sonuc = "";

            for (int i = 0; i < EkranParametreListesi.Count; i++)
            {
                if (EkranParametreListesi[i].ParametreNesneTuru != ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    int id = EkranParametreListesi[i].ID;

                    if (id > 0)
                    {
                        object? gorinsunmu = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = " + csGenel.SurucuId.ToString() + " AND [ParametreId] = " + id.ToString(), "Secim");
                        gorinsunmu ??= 0;

                        bool gorunsunMu = gorinsunmu.ToString() == "1";

                        UserControl uc = (UserControl)EkranParametreListesi[i].Nesne;

                        if (gorunsunMu)
                        {
                            uc.Visibility = Visibility.Visible;
                            sonuc += "," + id.ToString();
                        }
                        else uc.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // When nothing is visible, the write button is hidden.
            if (sonuc.Length > 0)
            {
                // Drops the leading comma so the list fits the IN clause: ",3,7" becomes "3,7".
                sonuc = sonuc.Substring(1, sonuc.Length - 1);

                // Counts how many of the visible ids have ParametreTuruNesnesi 1 or 3 in
                // T_Parametre. A count above zero shows the write button.
                object? varmimu = DB.GetValue("SELECT COUNT([rowid]) AS SONUC FROM [T_Parametre] WHERE ([ParametreTuruNesnesi] = 1 OR [ParametreTuruNesnesi] = 3) AND [rowid] IN (" + sonuc + ")", "SONUC");
                varmimu ??= 0;

                if (int.Parse(varmimu.ToString()) > 0) Btn_DegerleriYaz.Visibility = Visibility.Visible;
                else Btn_DegerleriYaz.Visibility = Visibility.Collapsed;
            }
            else Btn_DegerleriYaz.Visibility = Visibility.Collapsed;

            // Full read of every kind once visibility is set. The returned task is not awaited, so
            // EkraniGuncelle returns before the reads finish.
            DegerleriOku(false, true);
        }

        /// <summary>
        /// Refreshes visibility and values whenever the control is loaded into the visual tree.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            EkraniGuncelle();
        }

        /// <summary>
        /// Has no body, so unloading does not change SeriOkuDurumu or stop a running worker.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Used by DegerleriOku to decide whether a failed read should stop continuous reading.
        /// </summary>
        public SeriPortOkumaDurumu SurekliOkuCalisiyorMu()
        {
            return SeriOkuDurumu;
        }

        /// <summary>
        /// The two flags choose the kinds to read. With (true, false), as in the continuous loop,
        /// only OkuDecimal, OkuListe and YarimRadyalGrafik are read. With (false, true), all seven
        /// kinds are read. With (false, false), nothing is read, but the delay still runs for each
        /// entry.
        /// </summary>
        async private Task DegerleriOku(bool toggleSW, bool readAllStatus)
        {
            foreach (EkranParametresi item in EkranParametreListesi)
            {
                bool bekleme = true;

                switch (item.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuDecimal:
                        // The | and & operators on two plain bools give the same result as || and
                        // && here, because there are no side effects to skip.
                        if (toggleSW | readAllStatus)
                            bekleme = await ((ucParametreOkuDecimal)item.Nesne!).Custom_CihazDegeriOkuAsync();
                        break;
                    case ParametreNesneTurleri.OkuYazDecimal:
                        if (!toggleSW & readAllStatus)
                            bekleme = await ((ucParametreOkuYazDecimal)item.Nesne!).Custom_CihazDegeriOkuAsync();
                        break;
                    case ParametreNesneTurleri.OkuListe:
                        if (toggleSW | readAllStatus)
                            bekleme = await ((ucParametreOkuListe)item.Nesne!).Custom_CihazDegeriOkuAsync();
                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        if (!toggleSW & readAllStatus)
                            bekleme = await ((ucParametreOkuYazListe)item.Nesne!).Custom_CihazDegeriOkuAsync();
                        break;
                    case ParametreNesneTurleri.YarimRadyalGrafik:
                        if (toggleSW | readAllStatus)
                            bekleme = await ((ucParametreYarimRadyalOlcerOku)item.Nesne!).Custom_CihazDegeriOkuAsync();
                        break;
                    case ParametreNesneTurleri.OkuYazRadyal:
                        if (!toggleSW & readAllStatus)
                            bekleme = await ((ucParametreSpeedLevel)item.Nesne!).Custom_CihazDegeriOkuAsync();
                        break;
                    case ParametreNesneTurleri.OkuYazCheckBox:
                        if (!toggleSW & readAllStatus)
                            bekleme = await ((ucParametreCheckBoxStatus)item.Nesne!).Custom_CihazDegeriOkuAsync();
                        break;
                    default:
                        break;
                }
                // A failed read returns false here; a skipped one stays true. If continuous
                // reading is running, that click toggles it off, and the worker stops on its next
                // check.
                if (!bekleme)
                {
                    // The state is Calisiyor at this point, so the call takes the toggle's else
                    // branch and only sets the state to Calismiyor.
                    if (SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor) Btn_DegerleriSurekliOku_Click();
                }

                // Awaited, so the UI thread is not blocked between parameters when called from the
                // button or EkraniGuncelle.
                await Task.Delay(csGenel.GenelDegerOkuAraligiSleepSuresi);
            }
        }

        /// <summary>
        /// Runs until SeriOkuDurumu becomes Calismiyor. Each pass is waited for, so the next one
        /// starts only after the sleep that follows the end of the last.
        /// </summary>
        void work1()
        {
            while (true)
            {
                // The second test also ends a worker that a later start has replaced. That thread
                // is no longer SeriOku, and the new worker is waiting in Join for it.
                if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor || SeriOku != Thread.CurrentThread)
                {
                    break;
                }

                // Blocks this worker thread until the whole pass, including its per-parameter
                // delays, completes. A fault in the pass is rethrown here wrapped in an
                // AggregateException.
                DegerleriOku(true, false).Wait();

                // Pause between passes. It is separate from, and added to, the per-parameter delay
                // inside DegerleriOku.
                Thread.Sleep(csGenel.GenelDegerOkuSleepSuresi);
            }
        }

        private void Btn_DegerleriOku_Click(object sender, RoutedEventArgs e)
        {
            // One-shot read of all kinds. It is not awaited, so a second click can start an
            // overlapping pass.
            DegerleriOku(false, true);
        }

        /// <summary>
        /// Acts as a toggle. When stopped, it starts a new worker. Otherwise it only sets the flag
        /// and does not wait, so the running worker may still finish its current pass.
        /// </summary>
        public void Btn_DegerleriSurekliOku_Click()
        {
            if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
            {
                // A thread that has not yet seen an earlier stop ends at its next check, as it is
                // no longer SeriOku, and the new thread waits for it first.
                SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
                Thread onceki = SeriOku;
                // The new thread joins the previous one before looping, so passes of the old and
                // new workers do not overlap. The priority comes from shared settings.
                SeriOku = new Thread(() => { onceki?.Join(); work1(); }) { Priority = csGenel.GenelDegerOkuThreadPriority };

                SeriOku.Start();
            }
            else SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
        }

        /// <summary>
        /// Async void handler. It writes in list order, and the first write that returns false ends
        /// the whole handler, skipping the remaining entries and the delay.
        /// </summary>
        private async void Btn_DegerleriYaz_Click(object sender, RoutedEventArgs e)
        {
            foreach (EkranParametresi item in EkranParametreListesi)
            {
                // A parameter hidden for this driver is not written.
                if (((UserControl)item.Nesne).Visibility != Visibility.Visible)
                {
                    continue;
                }
                // Only the two kinds below are written. All other visible kinds, including
                // OkuYazCheckBox and OkuYazRadyal, are passed over but still wait the delay.
                switch (item.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuYazDecimal:
                        if (!await ((ucParametreOkuYazDecimal)item.Nesne).Custom_CihazaDegeriYazAsync()) return;
                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        if (!await ((ucParametreOkuYazListe)item.Nesne).Custom_CihazaDegeriYazAsync()) return;
                        break;
                    default:
                        break;
                }

                // Runs after every visible entry, written or not.
                await Task.Delay(csGenel.GenelDegerYazmaAraligiSleepSuresi);
            }
        }
    }
}
