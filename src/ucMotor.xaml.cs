/*
 * Builds a motor-parameter screen from the parameter rows flagged for it, then keeps the drive
 * values on that screen refreshed. The constructor reads the rows once and creates one typed child
 * control per row whose index is in the `feedback` or `motor` key list. Each control goes into a
 * panel and into `EkranParametreListesi`, the shared registry that every other method walks.
 * `EkraniGuncelle` shows or hides registry entries for the current device and decides whether the
 * write button is visible. Loading the control does one full read and starts a background polling
 * loop that `SeriOkuDurumu` and a cancellation token control, and unloading stops it. The write
 * button pushes the visible writable values back to the device in registry order.
 */
using BRIRAVAN.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BRIRAVAN
{
    /// <summary>
    /// Interaction logic for ucMotor.xaml
    /// </summary>
    public partial class ucMotor : UserControl
    {
        /// <summary>
        /// Registry of every created parameter control with its row id, control kind and address,
        /// in creation order: all feedback keys first, then all motor keys. Visibility updates, the
        /// polling reads and the write loop all walk it in this order, so it also sets the order of
        /// device traffic.
        /// </summary>
        private readonly List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>();
        private Thread SeriOku;
        /// <summary>
        /// Run state shared between the UI thread and the background polling loop. The loop checks
        /// it on every pass, so setting it to `Calismiyor` ends the loop even without cancellation.
        /// `Baglantisiz` stops `StartReadingProcess` from starting a loop at all.
        /// </summary>
        private SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
        /// <summary>
        /// Makes the one-time full read run only once per load. `UserControl_Unloaded` resets it,
        /// so each reload reads every value again.
        /// </summary>
        private bool ilkOkumaYapildi = false;
        /// <summary>
        /// Source of the token for the current polling loop. `StartReadingProcess` replaces it on
        /// each start, and `StopReadingProcess` cancels whichever one is current.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = null;

        /// <summary>
        /// Parameter indexes for the feedback group. The array order, not the query's
        /// `ParametreIndex` order, sets the order of these controls in `WrapPanel_TabloAlani` and
        /// in the registry.
        /// </summary>
        private string[] feedback = new string[] {
            "P51",
            "P58",
            "P79"
        };

        /// <summary>
        /// Parameter indexes for the motor group. Their table controls go into
        /// `WrapPanel_TabloAlani2` in this array's order, after all feedback controls in the
        /// registry.
        /// </summary>
        private string[] motor = new string[] {
            "P20",
            "P21",
            "P34",
            "P35",
            "P60",
            "P78"
        };


        /// <summary>
        /// Creates the screen's controls from the database. The two key lists are processed in
        /// turn, feedback first, and every query row is scanned for each key. A row is used only
        /// when its trimmed `ParametreIndex` equals the key, so rows whose index is in neither list
        /// produce nothing. If several rows share an index, each of them gets a control. A
        /// malformed number in a parsed column throws and stops construction.
        /// </summary>
        public ucMotor()
        {
            InitializeComponent();

            // Replaces the feedback group header only when the `Dil` setting is exactly "1". Any
            // other value leaves the header that the XAML defines.
            if (Settings.Default.Dil == "1")
            {
                feedbackgrp.Header = "Geri Besleme";
            }

            // Only rows marked for this screen and not hidden are returned. The `ParametreIndex`
            // ordering has no effect on layout, because the key arrays drive the order in which
            // controls are created.
            DataTable dt = DB.GetDataTable(@"SELECT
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
      ,[MotorEkraniBoslukMiktari]
      ,[Liste]
      ,[RowCount]
      ,[TrueDeger]
      ,[FalseDeger]
      ,[OkumaAlaniVarsayilanDeger]
  FROM [V_Parametre] 
  WHERE [MotorEkrani] = 1 AND [ParametreGizle] = 0
  ORDER BY [ParametreIndex] ASC");


            // Outer loop over keys and inner loop over rows, so a key with no matching row adds
            // nothing, and the cost is keys × rows.
            foreach (string fbKey in feedback)
            {
                // All per-row values below are parsed before the index match is tested, so a
                // malformed `rowid` or `MotorEkraniBoslukMiktari` in any returned row throws, even
                // in a row that no key selects.
                foreach (DataRow drow in dt.Rows)
                {
                    int ParametreTuru;
                    // `TryParse` leaves `ParametreTuru` at 0 when the text is not a number, and
                    // the switch then handles 0 like any other kind value.
                    int.TryParse(drow["ParametreTuruNesnesi"].ToString().Trim(), out ParametreTuru);
                    int rowid = int.Parse(drow["rowid"].ToString().Trim());
                    // A spacing of 0 is raised to 1, so every table control gets at least the gap
                    // that 1 gives.
                    int motorBosluk = int.Parse(drow["MotorEkraniBoslukMiktari"].ToString().Trim());
                    if (motorBosluk == 0)
                    {
                        motorBosluk = 1;
                    }
                    // Bottom margin in pixels for table controls: 5 plus 5 per spacing unit. For
                    // example, stored 0 becomes 1 and gives 10, 2 gives 15 and 3 gives 20. The
                    // gauge kinds ignore this value and use a uniform margin of 5.
                    int aralik = 5 + motorBosluk * 5;

                    // `ParametreIndex` is compared after trimming and with exact case, so "p51"
                    // does not match "P51".
                    if (drow["ParametreIndex"].ToString().Trim() == fbKey)
                    {
                        switch (ParametreTuru)
                        {
                            case (int)ParametreNesneTurleri.OkuDecimal:
                                // Read-only decimal display. In `Sembol`, line breaks are removed
                                // and each ';' becomes a new line, so "rpm;min" shows as two
                                // lines. `Scaling`, `MinValue` and `MaxValue` are parsed as
                                // decimal with the current culture, and the `Name` pattern
                                // "Parametre" plus `rowid` needs `rowid` to be unique within the
                                // screen.
                                ucParametreOkuDecimal ucParametreOkuDecimal = new ucParametreOkuDecimal()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(drow["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(drow["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, aralik),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                // The address is stored as the untrimmed column text here, while
                                // `Custom_Address` holds the parsed integer.
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuDecimal, drow["Address"].ToString(), ucParametreOkuDecimal));
                                // Table-type controls for feedback keys go into the first table
                                // panel, and the same kinds for motor keys go into
                                // `WrapPanel_TabloAlani2`.
                                WrapPanel_TabloAlani.Children.Add(ucParametreOkuDecimal);
                                break;
                            case (int)ParametreNesneTurleri.OkuYazDecimal:
                                ucParametreOkuYazDecimal ucParametreOkuYazDecimal = new ucParametreOkuYazDecimal()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(drow["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(drow["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, aralik),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuYazDecimal, drow["Address"].ToString(), ucParametreOkuYazDecimal));
                                WrapPanel_TabloAlani.Children.Add(ucParametreOkuYazDecimal);
                                break;
                            // List kinds take their choices from `Liste`, split on ';' the same
                            // way as `Sembol`. For example, "Off;On" gives two entries. They set
                            // no min, max or data format.
                            case (int)ParametreNesneTurleri.OkuListe:
                                ucParametreOkuListe ucParametreOkuListe = new ucParametreOkuListe()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Liste = drow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, aralik),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuListe, drow["Address"].ToString(), ucParametreOkuListe));
                                WrapPanel_TabloAlani.Children.Add(ucParametreOkuListe);
                                break;
                            case (int)ParametreNesneTurleri.OkuYazListe:
                                ucParametreOkuYazListe ucParametreOkuYazListe = new ucParametreOkuYazListe()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Liste = drow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, aralik),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuYazListe, drow["Address"].ToString(), ucParametreOkuYazListe));
                                WrapPanel_TabloAlani.Children.Add(ucParametreOkuYazListe);
                                break;
                            // Half-circle gauge. Its limits are widened to whole numbers, the
                            // minimum down and the maximum up: 0.5 and 99.2 become 0 and 100.
                            // Scaling and limits are doubles here, not decimals.
                            case (int)ParametreNesneTurleri.YarimRadyalGrafik:
                                ucParametreYarimRadyalOlcerOku ucParametreYarimRadyalOlcerOku = new ucParametreYarimRadyalOlcerOku()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(drow["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(drow["MaxValue"].ToString().Trim())),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Margin = new Thickness(5)
                                };
                                // Gauges from both key groups share the single graph panel, so
                                // their order there follows the same feedback-then-motor sequence.
                                WrapPanel_GrafikAlani.Children.Add(ucParametreYarimRadyalOlcerOku);
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.YarimRadyalGrafik, drow["Address"].ToString(), ucParametreYarimRadyalOlcerOku));
                                break;
                            // Checkbox status control. The true and false values are parsed as
                            // integers, so a blank `TrueDeger` or `FalseDeger` throws. This is the
                            // only kind whose registry address is trimmed.
                            case (int)ParametreNesneTurleri.OkuYazCheckBox:
                                ucParametreCheckBoxStatus ucParametreOkuYazCheckBox = new ucParametreCheckBoxStatus()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_TrueDeger = int.Parse(drow["TrueDeger"].ToString()),
                                    Custom_FalseDeger = int.Parse(drow["FalseDeger"].ToString()),
                                    Margin = new Thickness(0, 0, 0, aralik),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuYazCheckBox, drow["Address"].ToString().Trim(), ucParametreOkuYazCheckBox));
                                WrapPanel_TabloAlani.Children.Add(ucParametreOkuYazCheckBox);
                                break;
                            // Read/write dial. It gets the same whole-number limit widening as the
                            // gauge, and its starting value comes from
                            // `OkumaAlaniVarsayilanDeger`, parsed as a double, so that column must
                            // hold a number for this kind.
                            case (int)ParametreNesneTurleri.OkuYazRadyal:
                                ucParametreSpeedLevel ucOkuYazRadyal = new ucParametreSpeedLevel()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(drow["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(drow["MaxValue"].ToString().Trim())),
                                    Custom_Double = double.Parse(drow["OkumaAlaniVarsayilanDeger"].ToString().Trim()),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Custom_OkuGizle = true,
                                    Margin = new Thickness(5)
                                };
                                WrapPanel_GrafikAlani.Children.Add(ucOkuYazRadyal);
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuYazRadyal, drow["Address"].ToString(), ucOkuYazRadyal));
                                break;

                            // Kinds not listed create no control and add nothing to the registry,
                            // so the later methods never see them.
                            default:
                                break;
                        }
                    }

                }
            }



            // Same construction as the feedback pass. The only difference is that table-type
            // controls go into `WrapPanel_TabloAlani2`, and both passes share the graph panel and
            // the registry.
            foreach (string motorKey in motor)
            {
                foreach (DataRow drow in dt.Rows)
                {
                    int ParametreTuru;
                    int.TryParse(drow["ParametreTuruNesnesi"].ToString().Trim(), out ParametreTuru);
                    int rowid = int.Parse(drow["rowid"].ToString().Trim());
                    int motorBosluk = int.Parse(drow["MotorEkraniBoslukMiktari"].ToString().Trim());
                    if (motorBosluk == 0)
                    {
                        motorBosluk = 1;
                    }
                    int aralik = 5 + motorBosluk * 5;
                    // A key that matches the feedback pass as well would create a second control
                    // with the same `Name`. The two key arrays are disjoint as written.
                    if (drow["ParametreIndex"].ToString().Trim() == motorKey)
                    {
                        switch (ParametreTuru)
                        {
                            case (int)ParametreNesneTurleri.OkuDecimal:
                                ucParametreOkuDecimal ucParametreOkuDecimal = new ucParametreOkuDecimal()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(drow["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(drow["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, aralik),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuDecimal, drow["Address"].ToString(), ucParametreOkuDecimal));
                                WrapPanel_TabloAlani2.Children.Add(ucParametreOkuDecimal);
                                break;
                            case (int)ParametreNesneTurleri.OkuYazDecimal:
                                ucParametreOkuYazDecimal ucParametreOkuYazDecimal = new ucParametreOkuYazDecimal()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(drow["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(drow["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, aralik),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuYazDecimal, drow["Address"].ToString(), ucParametreOkuYazDecimal));
                                WrapPanel_TabloAlani2.Children.Add(ucParametreOkuYazDecimal);
                                break;
                            case (int)ParametreNesneTurleri.OkuListe:
                                ucParametreOkuListe ucParametreOkuListe = new ucParametreOkuListe()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Liste = drow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, aralik),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuListe, drow["Address"].ToString(), ucParametreOkuListe));
                                WrapPanel_TabloAlani2.Children.Add(ucParametreOkuListe);
                                break;
                            case (int)ParametreNesneTurleri.OkuYazListe:
                                ucParametreOkuYazListe ucParametreOkuYazListe = new ucParametreOkuYazListe()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Liste = drow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, aralik),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuYazListe, drow["Address"].ToString(), ucParametreOkuYazListe));
                                WrapPanel_TabloAlani2.Children.Add(ucParametreOkuYazListe);
                                break;
                            // Motor-group gauges are appended to the same graph panel after any
                            // feedback gauges.
                            case (int)ParametreNesneTurleri.YarimRadyalGrafik:
                                ucParametreYarimRadyalOlcerOku ucParametreYarimRadyalOlcerOku = new ucParametreYarimRadyalOlcerOku()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(drow["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(drow["MaxValue"].ToString().Trim())),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Margin = new Thickness(5)
                                };
                                // Panel first, then registry, as in the feedback gauge case. The
                                // order makes no difference to later lookups.
                                WrapPanel_GrafikAlani.Children.Add(ucParametreYarimRadyalOlcerOku);
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.YarimRadyalGrafik, drow["Address"].ToString(), ucParametreYarimRadyalOlcerOku));
                                break;
                            case (int)ParametreNesneTurleri.OkuYazCheckBox:
                                ucParametreCheckBoxStatus ucParametreOkuYazCheckBox = new ucParametreCheckBoxStatus()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_TrueDeger = int.Parse(drow["TrueDeger"].ToString()),
                                    Custom_FalseDeger = int.Parse(drow["FalseDeger"].ToString()),
                                    Margin = new Thickness(0, 0, 0, aralik),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuYazCheckBox, drow["Address"].ToString().Trim(), ucParametreOkuYazCheckBox));
                                WrapPanel_TabloAlani2.Children.Add(ucParametreOkuYazCheckBox);
                                break;
                            // Motor-group dial, built the same way as the feedback dial, including
                            // the whole-number limits and the starting value from
                            // `OkumaAlaniVarsayilanDeger`.
                            case (int)ParametreNesneTurleri.OkuYazRadyal:
                                ucParametreSpeedLevel ucOkuYazRadyal = new ucParametreSpeedLevel()
                                {
                                    Name = "Parametre" + rowid.ToString(),
                                    Tag = rowid,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(drow["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(drow["MaxValue"].ToString().Trim())),
                                    Custom_Double = double.Parse(drow["OkumaAlaniVarsayilanDeger"].ToString().Trim()),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Custom_OkuGizle = true,
                                    Margin = new Thickness(5)
                                };
                                WrapPanel_GrafikAlani.Children.Add(ucOkuYazRadyal);
                                EkranParametreListesi.Add(new EkranParametresi(rowid, ParametreNesneTurleri.OkuYazRadyal, drow["Address"].ToString(), ucOkuYazRadyal));
                                break;

                            default:
                                break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// DataTable'daki değerlere göre ekrandaki nesneleri yerleştirir.
        /// </summary>
        public void EkraniGuncelle()
        {
            // Collects selected ids as ",id,id". The leading comma is cut off before the id list
            // is used in the SQL `IN` clause.
            string seciliParametrelerIdListesi = "";

            for (int i = 0; i < EkranParametreListesi.Count; i++)
            {
                // Half-circle gauges are left out of the selection check, so they keep whatever
                // visibility they already have.
                if (EkranParametreListesi[i].ParametreNesneTuru != ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    int parametreId = EkranParametreListesi[i].ID;
                    // Ids of 0 or below are skipped and left unchanged. Every other entry is shown
                    // or hidden on each call.
                    if (parametreId > 0)
                    {
                        //Seçim alanı 0 ise ekrana ekleme yapma
                        object retSecimDegeri = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = " + csGenel.SurucuId.ToString() + " AND [ParametreId] = " + parametreId.ToString(), "Secim");
                        // No matching mapping row gives null, and this treats it as not selected,
                        // so the control is hidden.
                        if (retSecimDegeri == null)
                        {
                            retSecimDegeri = 0;
                        }
                        // Only the exact text "1" counts as selected. Any other stored value, such
                        // as 2, hides the control.
                        bool secim = retSecimDegeri.ToString() == "1";
                        if (secim)
                        {
                            UserControl userControl = (UserControl)EkranParametreListesi[i].Nesne;
                            userControl.Visibility = Visibility.Visible;
                            // For example, ids 5 and 7 selected give ",5,7", which becomes "5,7"
                            // in the count query below.
                            seciliParametrelerIdListesi += "," + parametreId.ToString();
                        }
                        else
                        {
                            UserControl userControl = (UserControl)EkranParametreListesi[i].Nesne;
                            userControl.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }

            // When nothing is selected, the write button is hidden.
            if (seciliParametrelerIdListesi.Length > 0)
            {
                // Counts how many selected ids are writable decimal or writable list parameters.
                // Selected checkboxes, dials and read-only kinds do not count toward showing the
                // write button.
                object retPrlmCount = DB.GetValue("SELECT COUNT([rowid]) AS SONUC FROM [T_Parametre] WHERE ([ParametreTuruNesnesi] = " + ((int)ParametreNesneTurleri.OkuYazDecimal).ToString() + " OR [ParametreTuruNesnesi] = " + ((int)ParametreNesneTurleri.OkuYazListe).ToString() + ") AND [rowid] IN (" + seciliParametrelerIdListesi.Substring(1, seciliParametrelerIdListesi.Length - 1) + ")", "SONUC");
                if (retPrlmCount == null)
                {
                    retPrlmCount = 0;
                }
                // One writable selected parameter is enough to show the button. A null result is
                // treated as 0, which hides it.
                if (int.Parse(retPrlmCount.ToString()) > 0)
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
            // Starts one read pass without awaiting it, so this method returns when that pass
            // first yields and the reads finish later.
            DegerleriOku();



        }

        /// <summary>
        /// The one-time full read runs before polling starts. It is not awaited, so the two can
        /// overlap on the first load.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The guard stops a second `Loaded` event in the same load from repeating the full
            // read. `Unloaded` clears it for the next load.
            if (!ilkOkumaYapildi)
            {
                ilkOkumaYapildi = true;
                DegerleriOkuSayfaYuklendiginde();
            }

            // Runs on every load, whether or not the full read ran.
            StartReadingProcess();
        }

        /// <summary>
        /// Clears the read flag and stops polling, so the next `Loaded` does a full read again and
        /// starts a new loop.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The flag is reset before stopping, so the next load repeats the full read whatever
            // the stop call does.
            ilkOkumaYapildi = false;
            StopReadingProcess();
        }

        /// <summary>
        /// One-time read of the writable, list and gauge controls, one after another. Each
        /// control's read method is found by name through reflection and its task is awaited before
        /// the next control starts. `OkuDecimal` entries are left to the polling loop, and
        /// `OkuYazCheckBox` entries are read by neither method.
        /// </summary>
        private async Task DegerleriOkuSayfaYuklendiginde()
        {
            foreach (EkranParametresi eP in EkranParametreListesi)
            {
                switch (eP.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuYazDecimal:
                    case ParametreNesneTurleri.OkuYazRadyal:
                    // Gauges are read here and again on every polling pass. Writable controls are
                    // read only on load, so polling does not replace values the user is editing.
                    case ParametreNesneTurleri.YarimRadyalGrafik:
                    case ParametreNesneTurleri.OkuListe:
                    case ParametreNesneTurleri.OkuYazListe:
                        var userControl = eP.Nesne as UserControl;
                        if (userControl != null)
                        {
                            // Looks up a public instance method by exact name. A control type
                            // without it is skipped without error, and `GetMethod` throws if the
                            // name has more than one overload.
                            MethodInfo method = userControl.GetType().GetMethod("Custom_CihazDegeriOkuAsync");
                            if (method != null)
                            {
                                // The method is invoked with no arguments. Its return value is
                                // treated as dynamic so that any awaitable it returns can be
                                // awaited, and a null return is skipped.
                                dynamic asyncTask = method.Invoke(userControl, null);
                                if (asyncTask != null)
                                {
                                    // Awaiting each control's read before the next one keeps the
                                    // device requests strictly one at a time.
                                    await asyncTask;
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// One polling pass that reads only the read-only decimal and gauge controls, in registry
        /// order. Each read is awaited in turn, and an exception from any read ends the pass.
        /// </summary>
        private async Task DegerleriOku()
        {
            foreach (EkranParametresi eP in EkranParametreListesi)
            {
                switch (eP.ParametreNesneTuru)
                {
                    // Other kinds are passed over here, but they still trigger the delay below.
                    case ParametreNesneTurleri.OkuDecimal:
                    case ParametreNesneTurleri.YarimRadyalGrafik:
                        var userControl = eP.Nesne as UserControl;
                        if (userControl != null)
                        {
                            MethodInfo method = userControl.GetType().GetMethod("Custom_CihazDegeriOkuAsync");
                            if (method != null)
                            {
                                dynamic asyncTask = method.Invoke(userControl, null);
                                if (asyncTask != null)
                                {
                                    await asyncTask;
                                }
                            }
                        }
                        break;
                }
                // The delay runs after every registry entry, including the ones that are not read.
                // For example, 12 entries with a delay setting of 50 make a pass last at least 600
                // ms.
                await Task.Delay(csGenel.GenelDegerOkuAraligiSleepSuresi);
            }
        }

        // tasks
        private async Task Work1Async(CancellationToken token)
        {
            // Runs until the token is cancelled or the run state returns to `Calismiyor`. Both are
            // checked only at the top of each pass.
            while (!token.IsCancellationRequested)
            {
                // This return is the second way out of the loop. `StopReadingProcess` sets the
                // state before it cancels.
                if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
                {
                    return;
                }
                try
                {
                    // Any exception from a pass is swallowed so that polling continues with the
                    // next pass.
                    await DegerleriOku();
                }
                catch (Exception)
                {

                }

                // The wait between passes does not use the token, so a stop request takes effect
                // only after this wait ends and the loop checks again.
                await Task.Delay(csGenel.GenelDegerOkuSleepSuresi);
            }
        }

        // Start reading process
        private void StartReadingProcess()
        {
            // No loop starts while the state is `Baglantisiz`, and the state is left as it is.
            if (SeriOkuDurumu == SeriPortOkumaDurumu.Baglantisiz)
            {
                return;
            }
            // Each start creates a new token source. Cancelling an older one no longer affects the
            // new loop.
            _cancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = _cancellationTokenSource.Token;
            // The state must be `Calisiyor` before the loop starts, because `Work1Async` returns
            // at once while it reads `Calismiyor`.
            SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
            // The loop runs on a thread-pool thread. If the token is already cancelled when
            // `Task.Run` schedules it, the loop is never started.
            Task.Run(async () => await Work1Async(token), token);
        }

        // Stop reading process
        private void StopReadingProcess()
        {
            // Stopping when the state is already `Calismiyor` does nothing, so repeated unloads
            // are harmless.
            if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
            {
                return;
            }
            // The state is changed before the token is cancelled, so the loop sees either signal
            // at its next check.
            SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
            // The null-conditional operator covers the case where polling was never started and no
            // token source exists.
            _cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Writes the values of visible writable controls to the device in registry order. Only
        /// writable decimal and writable list entries are written. The method stops at the first
        /// write that returns false, so entries after it are not written.
        /// </summary>
        private async void Btn_DegerleriYaz_Click(object sender, RoutedEventArgs e)
        {
            foreach (EkranParametresi eP in this.EkranParametreListesi)
            {
                // A parameter hidden for this driver is not written.
                if (((UserControl)eP.Nesne).Visibility != Visibility.Visible)
                {
                    continue;
                }
                // Visible entries of other kinds are not written, but each one still causes the
                // delay below.
                switch (eP.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuYazDecimal:
                        ucParametreOkuYazDecimal ucParametreOkuYazDecimal = (ucParametreOkuYazDecimal)eP.Nesne;
                        // A false result ends the whole write run. Entries already written stay
                        // written and nothing is retried.
                        if (await ucParametreOkuYazDecimal.Custom_CihazaDegeriYazAsync() == false)
                        {
                            return;
                        }
                        break;

                    case ParametreNesneTurleri.OkuYazListe:
                        ucParametreOkuYazListe ucParametreOkuYazListe = (ucParametreOkuYazListe)eP.Nesne;
                        if (await ucParametreOkuYazListe.Custom_CihazaDegeriYazAsync() == false)
                        {
                            return;
                        }
                        break;
                }
                // Spaces device writes apart. The delay follows every visible entry, whether or
                // not it was written.
                await Task.Delay(csGenel.GenelDegerYazmaAraligiSleepSuresi);
            }
        }
    }
}
