/*
 * Builds a parameter screen from database rows and moves those parameters' values between the
 * screen and a device through child controls. The constructor reads the rows flagged for this
 * screen and creates one child control per row, chosen by its object-type code. It places each
 * control in the table panel or the graph panel and records it in EkranParametreListesi, which
 * every other method walks in order. EkraniGuncelle, called from the Loaded handler, shows or
 * hides each entry by its selection for csGenel.SurucuId, sets the write button's visibility, then
 * starts a full read. Continuous reading runs on a background thread that repeats DegerleriOku
 * while SeriOkuDurumu is Calisiyor; Btn_DegerleriSurekliOku_Click flips that state, and a failed
 * read during continuous mode flips it back off.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

namespace BRIRAVAN
{
    /// <summary>
    /// Interaction logic for ucPIDKontrol.xaml
    /// </summary>
    public partial class ucPIDKontrol : UserControl
    {
        /// <summary>
        /// The current continuous-read thread. Each start replaces it, and work1 compares itself
        /// against this field to learn whether it is still the active loop.
        /// </summary>
        Thread SeriOku;                                
        /// <summary>
        /// One entry per created control, in ParametreIndex order. A row whose type code matches no
        /// case in the constructor gets no entry and is never read or written.
        /// </summary>
        private List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>();
        /// <summary>
        /// Read by the background thread and written by UI-side code. It starts as Calismiyor, so
        /// the first press of the continuous-read button starts reading.
        /// </summary>
        private SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;

        public ucPIDKontrol()
        {
            InitializeComponent();

            // Only rows with PIDEkrani = 1 and ParametreGizle = 0 are loaded, sorted by
            // ParametreIndex, so controls are added to the panels in that order.
            DataTable TabloParametre = DB.GetDataTable(@"SELECT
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
      ,[PIDEkraniBoslukMiktari]
      ,[Liste]
      ,[RowCount]
      ,[TrueDeger]
      ,[FalseDeger]
  FROM [V_Parametre]
  WHERE [PIDEkrani] = 1 AND [ParametreGizle] = 0
  ORDER BY [ParametreIndex] ASC");

            foreach (DataRow rowParametre in TabloParametre.Rows)
            {
                int ParTuruNesnesi;
                int ParID;
                int ParBosluk;
                int ParBoslukMiktari;

                // If the text does not parse, TryParse leaves ParTuruNesnesi at 0. A code equal to
                // none of the case labels falls through the switch, so that row adds nothing.
                int.TryParse(rowParametre["ParametreTuruNesnesi"].ToString().Trim(), out ParTuruNesnesi);
                // Unlike the TryParse above, int.Parse throws on empty or non-numeric text, so a
                // bad rowid or spacing value ends construction with an exception.
                ParID = int.Parse(rowParametre["rowid"].ToString().Trim());
                ParBosluk = int.Parse(rowParametre["PIDEkraniBoslukMiktari"].ToString().Trim());
                // A spacing of 0 is treated as 1, so every table control gets at least the
                // smallest gap.
                if (ParBosluk == 0)
                {
                    ParBosluk = 1;
                }
                // Bottom margin in pixels: spacing 0 or 1 gives 10, 2 gives 15, 3 gives 20.
                ParBoslukMiktari = 5 + (ParBosluk * 5);

                // Each case builds a different control type but names it "Parametre" plus the
                // rowid and stores the rowid in Tag. The case then adds the control to a panel and
                // to EkranParametreListesi.
                switch (ParTuruNesnesi)
                {
                    case (int)ParametreNesneTurleri.OkuDecimal:
                        // Sembol text has CR LF pairs removed and each semicolon turned into a
                        // line break, so "bar;max" is shown as two lines. The same conversion is
                        // applied to Liste below.
                        ucParametreOkuDecimal ucOkuDecimal = new ucParametreOkuDecimal
                        {
                            Name = "Parametre" + ParID.ToString(),
                            Tag = ParID,

                            Custom_Index = rowParametre["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = rowParametre["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = rowParametre["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(rowParametre["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(rowParametre["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(rowParametre["Scaling"].ToString().Trim()),
                            Custom_DataFormat = rowParametre["DataFormat"].ToString().Trim(),
                            Custom_MaxValue = decimal.Parse(rowParametre["MaxValue"].ToString().Trim()),
                            Custom_MinValue = decimal.Parse(rowParametre["MinValue"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, ParBoslukMiktari),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };
                        // The list entry keeps the trimmed Address text beside the control.
                        // DegerleriOku and Btn_DegerleriYaz_Click later cast Nesne back to the
                        // type chosen here.
                        this.EkranParametreListesi.Add(new EkranParametresi(ParID, ParametreNesneTurleri.OkuDecimal, rowParametre["Address"].ToString().Trim(), ucOkuDecimal));
                        WrapPanel_TabloAlani.Children.Add(ucOkuDecimal);
                        break;
                    case (int)ParametreNesneTurleri.OkuYazDecimal:
                        ucParametreOkuYazDecimal ucOkuYazDecimal = new ucParametreOkuYazDecimal
                        {
                            Name = "Parametre" + ParID.ToString(),
                            Tag = ParID,

                            Custom_Index = rowParametre["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = rowParametre["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = rowParametre["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(rowParametre["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(rowParametre["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(rowParametre["Scaling"].ToString().Trim()),
                            Custom_DataFormat = rowParametre["DataFormat"].ToString().Trim(),
                            Custom_MaxValue = decimal.Parse(rowParametre["MaxValue"].ToString().Trim()),
                            Custom_MinValue = decimal.Parse(rowParametre["MinValue"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, ParBoslukMiktari),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };
                        this.EkranParametreListesi.Add(new EkranParametresi(ParID, ParametreNesneTurleri.OkuYazDecimal, rowParametre["Address"].ToString().Trim(), ucOkuYazDecimal));
                        WrapPanel_TabloAlani.Children.Add(ucOkuYazDecimal);
                        break;
                    // List controls take their choices from the Liste column. They get no
                    // DataFormat or min/max values.
                    case (int)ParametreNesneTurleri.OkuListe:
                        ucParametreOkuListe ucOkuListe = new ucParametreOkuListe
                        {
                            Name = "Parametre" + ParID.ToString(),
                            Tag = ParID,

                            Custom_Index = rowParametre["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = rowParametre["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = rowParametre["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Liste = rowParametre["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(rowParametre["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(rowParametre["ParametreDataType"])),
                            Custom_Scaling = decimal.Parse(rowParametre["Scaling"].ToString().Trim()),
                            Margin = new Thickness(0, 0, 0, ParBoslukMiktari),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };
                        this.EkranParametreListesi.Add(new EkranParametresi(ParID, ParametreNesneTurleri.OkuListe, rowParametre["Address"].ToString().Trim(), ucOkuListe));
                        WrapPanel_TabloAlani.Children.Add(ucOkuListe);
                        break;
                    // This read-write list control is given only index, name, list and address. It
                    // gets no symbol, data type or scaling.
                    case (int)ParametreNesneTurleri.OkuYazListe:
                        ucParametreOkuYazListe ucOkuYazListe = new ucParametreOkuYazListe
                        {
                            Name = "Parametre" + ParID.ToString(),
                            Tag = ParID,

                            Custom_Index = rowParametre["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = rowParametre["ParametreAdi"].ToString().Trim(),
                            Custom_Liste = rowParametre["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(rowParametre["Address"].ToString()),
                            Margin = new Thickness(0, 0, 0, ParBoslukMiktari),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };
                        this.EkranParametreListesi.Add(new EkranParametresi(ParID, ParametreNesneTurleri.OkuYazListe, rowParametre["Address"].ToString().Trim(), ucOkuYazListe));
                        WrapPanel_TabloAlani.Children.Add(ucOkuYazListe);
                        break;
                    // Gauge controls use double values. The minimum is floored and the maximum
                    // ceiled, so 0.5 to 99.2 becomes a 0 to 100 scale. They go to the graph panel
                    // with a fixed margin of 5 and ignore the row's spacing value.
                    case (int)ParametreNesneTurleri.YarimRadyalGrafik:
                        ucParametreYarimRadyalOlcerOku ucYarimRadyal = new ucParametreYarimRadyalOlcerOku
                        {
                            Name = "Parametre" + ParID.ToString(),
                            Tag = ParID,

                            Custom_Index = rowParametre["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = rowParametre["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = rowParametre["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(rowParametre["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(rowParametre["ParametreDataType"])),
                            Custom_Scaling = double.Parse(rowParametre["Scaling"].ToString().Trim()),
                            Custom_DataFormat = rowParametre["DataFormat"].ToString().Trim(),
                            Custom_MinValue = Math.Floor(double.Parse(rowParametre["MinValue"].ToString().Trim())),
                            Custom_MaxValue = Math.Ceiling(double.Parse(rowParametre["MaxValue"].ToString().Trim())),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(5)
                        };
                        this.WrapPanel_GrafikAlani.Children.Add(ucYarimRadyal);
                        // Here the Address text is stored without Trim, unlike the table cases.
                        this.EkranParametreListesi.Add(new EkranParametresi(ParID, ParametreNesneTurleri.YarimRadyalGrafik, rowParametre["Address"].ToString(), ucYarimRadyal));
                        break;
                    // The checkbox control takes the integer values that stand for its checked and
                    // unchecked states from TrueDeger and FalseDeger.
                    case (int)ParametreNesneTurleri.OkuYazCheckBox:
                        ucParametreCheckBoxStatus ucOkuYazCheckBox = new ucParametreCheckBoxStatus
                        {
                            Name = "Parametre" + ParID.ToString(),
                            Tag = ParID,

                            Custom_Index = rowParametre["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = rowParametre["ParametreAdi"].ToString().Trim(),
                            Custom_Address = int.Parse(rowParametre["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(rowParametre["ParametreDataType"])),
                            Custom_TrueDeger = int.Parse(rowParametre["TrueDeger"].ToString()),
                            Custom_FalseDeger = int.Parse(rowParametre["FalseDeger"].ToString()),
                            Margin = new Thickness(0, 0, 0, ParBoslukMiktari),
                            HorizontalAlignment = HorizontalAlignment.Left
                        };
                        this.EkranParametreListesi.Add(new EkranParametresi(ParID, ParametreNesneTurleri.OkuYazCheckBox, rowParametre["Address"].ToString().Trim(), ucOkuYazCheckBox));
                        WrapPanel_TabloAlani.Children.Add(ucOkuYazCheckBox);
                        break;
                    // This radial read-write control also goes to the graph panel, with
                    // Custom_OkuGizle set to true. Unlike YarimRadyalGrafik, its visibility is
                    // still governed by the selection check in EkraniGuncelle.
                    case (int)ParametreNesneTurleri.OkuYazRadyal:
                        ucParametreSpeedLevel ucOkuYazRadyal = new ucParametreSpeedLevel
                        {
                            Name = "Parametre" + ParID.ToString(),
                            Tag = ParID,

                            Custom_Index = rowParametre["ParametreIndex"].ToString().Trim(),
                            Custom_Aciklama = rowParametre["ParametreAdi"].ToString().Trim(),
                            Custom_Sembol = rowParametre["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                            Custom_Address = int.Parse(rowParametre["Address"].ToString()),
                            Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(rowParametre["ParametreDataType"])),
                            Custom_Scaling = double.Parse(rowParametre["Scaling"].ToString().Trim()),
                            Custom_DataFormat = rowParametre["DataFormat"].ToString().Trim(),
                            Custom_MinValue = Math.Floor(double.Parse(rowParametre["MinValue"].ToString().Trim())),
                            Custom_MaxValue = Math.Ceiling(double.Parse(rowParametre["MaxValue"].ToString().Trim())),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Custom_OkuGizle =true,
                            Margin = new Thickness(5)
                        };
                        this.WrapPanel_GrafikAlani.Children.Add(ucOkuYazRadyal);
                        this.EkranParametreListesi.Add(new EkranParametresi(ParID, ParametreNesneTurleri.OkuYazRadyal, rowParametre["Address"].ToString(), ucOkuYazRadyal));
                        break;
                }
            }
        }
        /// <summary>
        /// Sets each entry's visibility from the device-parameter match table, then decides whether
        /// the write button is shown and starts a full read. YarimRadyalGrafik entries are skipped,
        /// so they keep their visibility and never join the ID list.
        /// </summary>
        public void EkraniGuncelle()
        {
            string TumParIDler = "";

            for (int i = 0; i < this.EkranParametreListesi.Count; i++)
            {
                if (this.EkranParametreListesi[i].ParametreNesneTuru != ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    int AktifParID = this.EkranParametreListesi[i].ID;
                    // An entry whose rowid is 0 or less is left as it is and is not added to the
                    // ID list.
                    if (AktifParID > 0)
                    {
                        // The selection is looked up for the current driver and this parameter. A
                        // null result, such as when no matching row exists, is treated as 0 and
                        // hides the control.
                        object oSec = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = " + csGenel.SurucuId.ToString() + " AND [ParametreId] = " + AktifParID.ToString(), "Secim");
                        if (oSec == null)
                        {
                            oSec = 0;
                        }
                        
                        // Only a value whose text is exactly "1" shows the control; any other
                        // value collapses it.
                        bool EkranaEkle = oSec.ToString() == "1";
                        UserControl AktifParNesne = (UserControl)this.EkranParametreListesi[i].Nesne;
                        if (EkranaEkle)
                        {
                            AktifParNesne.Visibility = Visibility.Visible;
                            TumParIDler += "," + AktifParID.ToString();
                        }
                        else
                        {
                            AktifParNesne.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }

            // TumParIDler is built as ",4,7", so Substring(1) drops the leading comma to give
            // "4,7" for the IN list. When no parameter is selected, this block is skipped and the
            // write button is hidden.
            if (TumParIDler.Length > 0)
            {
                // Counts how many of the visible IDs are OkuYazDecimal or OkuYazListe in
                // T_Parametre. Checkbox and radial read-write entries do not count, which matches
                // the two types Btn_DegerleriYaz_Click actually writes.
                object oOkuYazla = DB.GetValue("SELECT COUNT([rowid]) AS SONUC FROM [T_Parametre] WHERE ([ParametreTuruNesnesi] = " + ((int)ParametreNesneTurleri.OkuYazDecimal).ToString() + " OR [ParametreTuruNesnesi] = " + ((int)ParametreNesneTurleri.OkuYazListe).ToString() + ") AND [rowid] IN (" + TumParIDler.Substring(1, TumParIDler.Length - 1) + ")", "SONUC");
                if (oOkuYazla == null)
                {
                    oOkuYazla = 0;
                }
                // A single writable visible parameter is enough to show the write button.
                if (int.Parse(oOkuYazla.ToString()) > 0)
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
                Btn_DegerleriYaz.Visibility = Visibility.Collapsed;
            }

            // The call (false, true) reads every entry type. DegerleriOku does not check
            // visibility, so hidden entries are read too.
            this.DegerleriOku(false, true);
        }
        /// <summary>
        /// Runs on each Loaded event, so visibility and values are refreshed whenever the control
        /// is loaded again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            EkraniGuncelle();
        }

        /// <summary>
        /// Bu metot, Sürekli Oku butonu için Click eventi dışında bir yerden durum kontrolü yapmak amacı ile kullanlır.
        /// Mesela, bir seri port haberleşme hatası sırasında, ekranın artık değerleri okumayı durdurmasını buradan kontrol edebiliriz.
        /// </summary>
        /// <returns></returns>
        public SeriPortOkumaDurumu SurekliOkuCalisiyorMu()
        {
            // Returns the shared flag as it is; a stop request may already have set it to
            // Calismiyor while a pass is still running.
            return this.SeriOkuDurumu;
        }
        private bool SurekliOkuKontrol()
        {
            return SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor;
        }

        /// <summary>
        /// Reads entries one at a time in list order, awaiting each read. The call (true, false)
        /// used by the continuous loop reads only the read-only types OkuDecimal, OkuListe and
        /// YarimRadyalGrafik. The call (false, true) reads all seven types. The call (false, false)
        /// reads nothing but still waits between entries.
        /// </summary>
        private async Task DegerleriOku(bool toggleSW, bool readAllStatus)
        {
            foreach (EkranParametresi EkranParametre in this.EkranParametreListesi)
            {
                // Starts true so that an entry that is skipped is never taken as a failed read.
                bool OkumaSuccess = true;
                switch (EkranParametre.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuDecimal:
                        if ((toggleSW || readAllStatus))
                        {
                            OkumaSuccess = await ((ucParametreOkuDecimal)EkranParametre.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazDecimal:
                        if (!toggleSW && readAllStatus)
                        {
                            OkumaSuccess = await ((ucParametreOkuYazDecimal)EkranParametre.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuListe:
                        if ((toggleSW || readAllStatus))
                        {
                            OkumaSuccess = await ((ucParametreOkuListe)EkranParametre.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        if (!toggleSW && readAllStatus)
                        {
                            OkumaSuccess = await ((ucParametreOkuYazListe)EkranParametre.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.YarimRadyalGrafik:
                        if ((toggleSW || readAllStatus))
                        {
                            OkumaSuccess = await ((ucParametreYarimRadyalOlcerOku)EkranParametre.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazRadyal:
                        if (!toggleSW && readAllStatus)
                        {
                            OkumaSuccess = await ((ucParametreSpeedLevel)EkranParametre.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazCheckBox:
                        if (!toggleSW && readAllStatus)
                        {
                            OkumaSuccess = await ((ucParametreCheckBoxStatus)EkranParametre.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                }
                // While continuous reading is running, a failed read (OkumaSuccess false)
                // toggles the state to Calismiyor. The background loop then stops at its next
                // check.
                if (!OkumaSuccess && SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor)
                {
                    // Since the state is Calisiyor here, this call takes the stop branch and only
                    // sets the flag to Calismiyor.
                    Btn_DegerleriSurekliOku_Click();
                }
                // The pause follows every entry, read or skipped, so a pass takes at least the
                // entry count times this interval.
                await Task.Delay(csGenel.GenelDegerOkuAraligiSleepSuresi);
            }
        }
        /// <summary>
        /// This is the body of the continuous-read thread. The state flag is checked only at the
        /// start of each pass, so after a stop request the pass under way still finishes. Each pass
        /// is waited for, so the sleep begins when the pass has finished.
        /// </summary>
        private void work1()
        {
            while (true)
            {
                // The second test ends a thread that has been replaced by a newer start, even if
                // the state is Calisiyor again.
                if ((this.SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor) || this.SeriOku != Thread.CurrentThread)
                {
                    break;
                }
                // Wait blocks this background thread until the whole async pass completes, so
                // passes never overlap within one loop.
                this.DegerleriOku(true, false).Wait();
                // Pause between passes, separate from the per-entry delay inside DegerleriOku.
                Thread.Sleep(csGenel.GenelDegerOkuSleepSuresi);
            }
        }
        private void Btn_DegerleriOku_Click(object sender, RoutedEventArgs e)
        {
            // The manual read button does the same full read as the last step of EkraniGuncelle.
            this.DegerleriOku(false, true);
        }
        /// <summary>
        /// Writes visible OkuYazDecimal and OkuYazListe entries in list order. The first write that
        /// returns false ends the method, so later parameters keep their device values.
        /// </summary>
        private async void Btn_DegerleriYaz_Click(object sender, RoutedEventArgs e)
        {
            foreach (EkranParametresi EkranParametre in this.EkranParametreListesi)
            {
                // A parameter hidden for this driver is not written.
                if (((UserControl)EkranParametre.Nesne).Visibility != Visibility.Visible)
                {
                    continue;
                }
                switch (EkranParametre.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuYazDecimal:
                        if (!await ((ucParametreOkuYazDecimal)EkranParametre.Nesne).Custom_CihazaDegeriYazAsync())
                        {
                            return;
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        if (!await ((ucParametreOkuYazListe)EkranParametre.Nesne).Custom_CihazaDegeriYazAsync())
                        {
                            return;
                        }
                        break;
                }
                // The delay follows every visible entry, including types that are not written.
                await Task.Delay(csGenel.GenelDegerYazmaAraligiSleepSuresi);
            }
        }
        /// <summary>
        /// Public, so DegerleriOku and code outside this control can toggle continuous reading. A
        /// call while Calismiyor starts a thread; a call while Calisiyor requests a stop.
        /// </summary>
        public void Btn_DegerleriSurekliOku_Click()
        {
            if (this.SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
            {
                // A thread that has not yet seen an earlier stop ends at its next check, as it is
                // no longer SeriOku, and the new thread waits for it first.
                this.SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
                Thread onceki = this.SeriOku;
                // The previous thread is captured before the field is replaced, and the new thread
                // joins it before looping. On the first start onceki is null and Join is skipped.
                // Two work1 loops therefore never run at the same time.
                this.SeriOku = new Thread(() => { onceki?.Join(); this.work1(); });
                // The thread priority comes from a shared setting in csGenel.
                this.SeriOku.Priority = csGenel.GenelDegerOkuThreadPriority;
                this.SeriOku.Start();
            }
            else
            {
                // Only the flag changes here, and the thread is not joined. The running pass
                // finishes and the loop exits at its next check.
                this.SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
            }
        }

    }
}
