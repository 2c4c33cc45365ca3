/*
 * Builds a WPF page of device parameters from database rows, shows or hides each field for the
 * selected driver, and reads and writes field values through the parameter controls. The
 * constructor runs one query against V_Parametre. In the order set by three index arrays, it
 * creates a control for each matching row, places it in a table or gauge panel and records it in
 * EkranParametreListesi, the list that the later methods walk. On Loaded, EkraniGuncelle sets
 * visibility from T_CihazParametreEslesme, decides whether the write button appears and starts a
 * read pass through DegerleriOku. Continuous reading runs DegerleriOku on a dedicated thread that
 * Btn_DegerleriSurekliOku_Click starts and stops through SeriOkuDurumu, and a failed read can stop
 * it. A separate heartbeat loop, switched by the remote-control checkbox, writes a timeout value
 * to a device register about once a second.
 */
#pragma warning disable CA1416
using BRIRAVAN.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BRIRAVAN
{
    /// <summary>
    /// Interaction logic for ucAdvanced.xaml
    /// </summary>
    public partial class ucAdvanced : UserControl
    {
        /// <summary>
        /// Worker thread of the current continuous-read session. It is replaced on each start, and
        /// work1 compares it with its own thread to tell whether it is still the current worker.
        /// </summary>
        Thread SeriOku;

        /// <summary>
        /// Static, so it is shared by every ucAdvanced instance. TimeoutCheck writes the register
        /// only while this is true, even though its loop keeps running while it is false.
        /// </summary>
        static bool HeartbeatTime;

        /// <summary>
        /// Every control the constructor created, in creation order, with its row id, kind and
        /// address. EkraniGuncelle, DegerleriOku and Btn_DegerleriYaz_Click all walk this list, and
        /// the kind stored with an entry decides which concrete control type it is cast to.
        /// </summary>
        private readonly List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>();

        /// <summary>
        /// Starts as stopped. Only Btn_DegerleriSurekliOku_Click sets it; work1 reads it between
        /// passes and DegerleriOku reads it after each entry.
        /// </summary>
        private SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;

        /// <summary>
        /// ParametreIndex values for the first table panel. The order of this array, not the ORDER
        /// BY of the query, sets the order in which these controls appear. An index with no
        /// matching row adds nothing.
        /// </summary>
        private string[] currentcalibration = new string[]
{
            "P93",
            "P94",
            "P95",
            "P96",
};

        /// <summary>
        /// Indexes whose table-type controls go to WrapPanel_TabloAlani2. Gauge kinds from this
        /// group still go to the shared gauge panel.
        /// </summary>
        private string[] brake = new string[]
        {
            "P85",
            "P86",
        };

        /// <summary>
        /// Indexes whose table-type controls go to WrapPanel_TabloAlani3. This group is built after
        /// the other two.
        /// </summary>
        private string[] advanced = new string[]
       {
            "P110",
            "P56",
        };

        /// <summary>
        /// Source for the heartbeat loop that is currently running. HeartbeatTimeout cancels it
        /// before creating a new one, so an older loop ends at its next check or delay instead of
        /// running alongside the new one.
        /// </summary>
        CancellationTokenSource heartbeatCancellationTokenSource;

        /// <summary>
        /// Value that TimeoutCheck writes to the device. It is 0 until HeartbeatTimeout first runs
        /// and 3000 after every call, and only this class can set it.
        /// </summary>
        public double SetTimeoutValue { get; private set; }

        /// <summary>
        /// Builds every parameter control once. The set of controls stays fixed for the life of
        /// this instance; later methods change only the visibility and the values of the controls.
        /// </summary>
        public ucAdvanced()
        {
            InitializeComponent();


            // When the language setting is "1", the title and group headers are replaced with
            // alternate-language text. Any other value keeps the text defined in the XAML.
            if (Settings.Default.Dil == "1")
            {
                advancedlabel.Content = "GELİŞMİŞ";
                CurrentCalibrationgrp.Header = "Mevcut Kalibrasyon";
                Brakegrp.Header = "Fren";
              Miscellaneousgrp.Header = "Çeşitli Parametreler";
              rtuadvancedgrp.Header = "Uzaktan Kontrol";

            }

                // One query supplies every row that the three groups use: only rows flagged for
                // this screen and not hidden. The table is scanned in full once for each index in
                // each array, so a group of n indexes over r rows makes n×r row visits; with 4
                // indexes and 50 rows that is 200.
                DataTable dtNesne = DB.GetDataTable(@"SELECT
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
      ,[AdvancedEkraniBoslukMiktari]
      ,[Liste]
      ,[RowCount]
      ,[TrueDeger]
      ,[FalseDeger]
      ,[OkumaAlaniVarsayilanDeger]
  FROM [V_Parametre] 
  WHERE [AdvancedEkrani] = 1 AND [ParametreGizle] = 0
  ORDER BY [ParametreIndex] ASC");


            // Outer loop over indexes, inner loop over all rows. A row is built only when its
            // ParametreIndex equals the current index, so if two rows share an index, both are
            // built one after the other.
            foreach (string s in currentcalibration)
            {
                foreach (DataRow drow in dtNesne.Rows)
                {
                    // If the value does not parse, ParametreTuruNesnesi stays at 0, so that row is
                    // built as a read-only decimal. A number outside 0–6 matches no case, and the
                    // row is skipped with no control and no list entry.
                    int.TryParse(drow["ParametreTuruNesnesi"].ToString().Trim(), out int ParametreTuruNesnesi);
                    // rowid and the spacing column are parsed with int.Parse for every row before
                    // the index check. A non-numeric value in any returned row therefore throws
                    // from the constructor, even for a row that no group shows.
                    int id = int.Parse(drow["rowid"].ToString().Trim());
                    int gosterilecekBosluk = int.Parse(drow["AdvancedEkraniBoslukMiktari"].ToString().Trim());
                    // A spacing of zero is treated as one, so 0 and 1 give the same gap.
                    if (gosterilecekBosluk == 0)
                    {
                        gosterilecekBosluk = 1;
                    }
                    // Bottom margin in device-independent units: a spacing of 0 or 1 gives 10, 2
                    // gives 15 and 4 gives 25. Only table-panel controls use it; gauges get a
                    // fixed margin of 5 on every side.
                    int araBosluk = 5 + (gosterilecekBosluk * 5);

                    // The index is compared after Trim, so spaces around the stored index do not
                    // stop a match, but case and inner characters must match exactly.
                    if (drow["ParametreIndex"].ToString().Trim() == s)
                    {
                        // Kinds 4 and 5 go to the shared gauge panel and the other kinds go to
                        // this group's table panel. Each case records the control in the list with
                        // the kind it was built as, which keeps the casts in DegerleriOku and
                        // Btn_DegerleriYaz_Click valid.
                        switch (ParametreTuruNesnesi)
                        {
                            case 0://OkuDecimal
                                // Name is "Parametre" followed by the row id, for example
                                // "Parametre12", and Tag holds the id itself. Sembol is trimmed,
                                // its CR-LF pairs are removed and each ';' becomes a line break,
                                // so "V;A" shows on two lines. Scaling, MaxValue and MinValue are
                                // parsed with decimal.Parse under the current culture, so the
                                // stored text must use that culture's decimal separator.
                                ucParametreOkuDecimal ucParametreOkuDecimal_ = new ucParametreOkuDecimal
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(drow["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(drow["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                // The list entry keeps the address as the raw column text, while
                                // the control receives it parsed as an int. OkuDecimal entries are
                                // read in both continuous and full passes.
                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuDecimal, drow["Address"].ToString(), ucParametreOkuDecimal_));

                                // Controls are added to the panel in creation order, so within the
                                // table they follow the order of the index array.
                                WrapPanel_TabloAlani.Children.Add(ucParametreOkuDecimal_);
                                break;
                            case 1://OkuYazDecimal
                                // Takes the same fields as the read-only decimal. Only the control
                                // type, which also accepts a value for writing, and the recorded
                                // kind differ.
                                ucParametreOkuYazDecimal ucParametreOkuYazDecimal_ = new ucParametreOkuYazDecimal
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(drow["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(drow["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                // OkuYazDecimal entries are read only on full reads, and this is
                                // one of the two kinds that the write button sends.
                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazDecimal, drow["Address"].ToString(), ucParametreOkuYazDecimal_));

                                WrapPanel_TabloAlani.Children.Add(ucParametreOkuYazDecimal_);
                                break;
                            case 2://OkuListe
                                // List kinds take Liste in place of DataFormat and the limits.
                                // Liste gets the same cleanup as Sembol, so "Off;On" becomes "Off"
                                // and "On" on separate lines.
                                ucParametreOkuListe ucParametreOkuListe_ = new ucParametreOkuListe
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Liste = drow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                // OkuListe entries are read in continuous passes as well as in
                                // full ones, and they are never written.
                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuListe, drow["Address"].ToString(), ucParametreOkuListe_));

                                WrapPanel_TabloAlani.Children.Add(ucParametreOkuListe_);
                                break;
                            case 3://OkuYazListe
                                // Unlike the read-only list, this control receives no Sembol.
                                ucParametreOkuYazListe ucParametreOkuYazListe_ = new ucParametreOkuYazListe
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Liste = drow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                // OkuYazListe is the second kind that Btn_DegerleriYaz_Click
                                // writes and that makes EkraniGuncelle show the write button.
                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazListe, drow["Address"].ToString(), ucParametreOkuYazListe_));

                                WrapPanel_TabloAlani.Children.Add(ucParametreOkuYazListe_);
                                break;
                            case 4://YarimRadyalGrafik
                                // Gauge limits are widened to whole numbers: a MinValue of 0.5
                                // floors to 0 and a MaxValue of 99.2 rounds up to 100; negative
                                // values also move outward, so -2.5 floors to -3. Here Scaling and
                                // the limits are parsed as double, not decimal.
                                ucParametreYarimRadyalOlcerOku YarimRadyalGrafik = new ucParametreYarimRadyalOlcerOku
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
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
                                    Margin = new Thickness(5),
                                };

                                // Gauges from every group share WrapPanel_GrafikAlani, so a gauge
                                // from the brake or advanced group appears beside this group's
                                // gauges rather than in its own section.
                                WrapPanel_GrafikAlani.Children.Add(YarimRadyalGrafik);

                                // EkraniGuncelle skips this kind when it sets visibility, so these
                                // gauges keep the visibility they were created with. They are read
                                // in both continuous and full passes.
                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.YarimRadyalGrafik, drow["Address"].ToString(), YarimRadyalGrafik));
                                break;
                            case 6://OkuYazCheckBox
                                // The checkbox takes its true and false register values from
                                // TrueDeger and FalseDeger. Both are parsed with int.Parse, so
                                // these columns must hold integers for rows of this kind.
                                ucParametreCheckBoxStatus ucOkuYazCheckBox = new ucParametreCheckBoxStatus
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_TrueDeger = int.Parse(drow["TrueDeger"].ToString()),
                                    Custom_FalseDeger = int.Parse(drow["FalseDeger"].ToString()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                // Only this kind stores a trimmed address in its list entry.
                                // OkuYazCheckBox is read on full reads but is never written by
                                // Btn_DegerleriYaz_Click.
                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazCheckBox, drow["Address"].ToString().Trim(), ucOkuYazCheckBox));

                                WrapPanel_TabloAlani.Children.Add(ucOkuYazCheckBox);
                                break;
                            case 5://OkuYazRadyal
                                // Uses the same widened limits as the read gauge. It also takes
                                // OkumaAlaniVarsayilanDeger as the control's starting double and
                                // sets Custom_OkuGizle to true.
                                ucParametreSpeedLevel YarimRadyalGrafik_OkuYaz = new ucParametreSpeedLevel
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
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
                                    Margin = new Thickness(5),
                                };

                                // Also goes to the shared gauge panel, not to a table panel.
                                WrapPanel_GrafikAlani.Children.Add(YarimRadyalGrafik_OkuYaz);

                                // Unlike the read gauge, OkuYazRadyal is checked for visibility by
                                // EkraniGuncelle and is read only on full reads, not in continuous
                                // passes.
                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazRadyal, drow["Address"].ToString(), YarimRadyalGrafik_OkuYaz));
                                break;
                        }
                    }
                }
            }


            //Brake

            foreach (string s in brake)
            {
                // The brake group uses the same row scan, parsing rules and control building as
                // the first group. Only the table panel differs.
                foreach (DataRow drow in dtNesne.Rows)
                {
                    int.TryParse(drow["ParametreTuruNesnesi"].ToString().Trim(), out int ParametreTuruNesnesi);
                    int id = int.Parse(drow["rowid"].ToString().Trim());
                    int gosterilecekBosluk = int.Parse(drow["AdvancedEkraniBoslukMiktari"].ToString().Trim());
                    if (gosterilecekBosluk == 0)
                    {
                        gosterilecekBosluk = 1;
                    }
                    // Same spacing rule as above: a stored spacing of 3 gives 5 + 3×5 = 20.
                    int araBosluk = 5 + (gosterilecekBosluk * 5);

                    if (drow["ParametreIndex"].ToString().Trim() == s)
                    {
                        switch (ParametreTuruNesnesi)
                        {
                            case 0://OkuDecimal
                                ucParametreOkuDecimal ucParametreOkuDecimal_ = new ucParametreOkuDecimal
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(drow["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(drow["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                // Recorded in the same list as the first group, so reads, writes
                                // and visibility treat all groups alike; only placement differs.
                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuDecimal, drow["Address"].ToString(), ucParametreOkuDecimal_));

                                // Table controls of the brake group go to WrapPanel_TabloAlani2.
                                WrapPanel_TabloAlani2.Children.Add(ucParametreOkuDecimal_);
                                break;
                            case 1://OkuYazDecimal
                                ucParametreOkuYazDecimal ucParametreOkuYazDecimal_ = new ucParametreOkuYazDecimal
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(drow["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(drow["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazDecimal, drow["Address"].ToString(), ucParametreOkuYazDecimal_));

                                WrapPanel_TabloAlani2.Children.Add(ucParametreOkuYazDecimal_);
                                break;
                            case 2://OkuListe
                                ucParametreOkuListe ucParametreOkuListe_ = new ucParametreOkuListe
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Liste = drow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuListe, drow["Address"].ToString(), ucParametreOkuListe_));

                                WrapPanel_TabloAlani2.Children.Add(ucParametreOkuListe_);
                                break;
                            case 3://OkuYazListe
                                ucParametreOkuYazListe ucParametreOkuYazListe_ = new ucParametreOkuYazListe
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Liste = drow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazListe, drow["Address"].ToString(), ucParametreOkuYazListe_));

                                WrapPanel_TabloAlani2.Children.Add(ucParametreOkuYazListe_);
                                break;
                            case 4://YarimRadyalGrafik
                                ucParametreYarimRadyalOlcerOku YarimRadyalGrafik = new ucParametreYarimRadyalOlcerOku
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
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
                                    Margin = new Thickness(5),
                                };

                                // Brake-group gauges still join the shared gauge panel after any
                                // gauges from the first group.
                                WrapPanel_GrafikAlani.Children.Add(YarimRadyalGrafik);

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.YarimRadyalGrafik, drow["Address"].ToString(), YarimRadyalGrafik));
                                break;
                            case 6://OkuYazCheckBox
                                ucParametreCheckBoxStatus ucOkuYazCheckBox = new ucParametreCheckBoxStatus
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_TrueDeger = int.Parse(drow["TrueDeger"].ToString()),
                                    Custom_FalseDeger = int.Parse(drow["FalseDeger"].ToString()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                              // As in the first group, only the checkbox entry stores a trimmed
                              // address.
                              EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazCheckBox, drow["Address"].ToString().Trim(), ucOkuYazCheckBox));

                              WrapPanel_TabloAlani2.Children.Add(ucOkuYazCheckBox);
                              break;
                            case 5://OkuYazRadyal
                                ucParametreSpeedLevel YarimRadyalGrafik_OkuYaz = new ucParametreSpeedLevel
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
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
                                    Margin = new Thickness(5),
                                };

                                WrapPanel_GrafikAlani.Children.Add(YarimRadyalGrafik_OkuYaz);

                                // Read only on full reads, like the other writable kinds.
                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazRadyal, drow["Address"].ToString(), YarimRadyalGrafik_OkuYaz));
                                break;


                        }
                    }
                }
            }

            //Advanced

            foreach (string s in advanced)
            {
                // The third group repeats the same scan. Its table controls go to
                // WrapPanel_TabloAlani3, and they appear after both earlier groups in the list and
                // in the gauge panel.
                foreach (DataRow drow in dtNesne.Rows)
                {
                    int.TryParse(drow["ParametreTuruNesnesi"].ToString().Trim(), out int ParametreTuruNesnesi);
                    int id = int.Parse(drow["rowid"].ToString().Trim());
                    int gosterilecekBosluk = int.Parse(drow["AdvancedEkraniBoslukMiktari"].ToString().Trim());
                    if (gosterilecekBosluk == 0)
                    {
                        gosterilecekBosluk = 1;
                    }
                    // A spacing of 2 gives 15 here as in the other groups.
                    int araBosluk = 5 + (gosterilecekBosluk * 5);

                    if (drow["ParametreIndex"].ToString().Trim() == s)
                    {
                        switch (ParametreTuruNesnesi)
                        {
                            case 0://OkuDecimal
                                ucParametreOkuDecimal ucParametreOkuDecimal_ = new ucParametreOkuDecimal
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(drow["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(drow["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuDecimal, drow["Address"].ToString(), ucParametreOkuDecimal_));

                                // Table controls of the advanced group go to
                                // WrapPanel_TabloAlani3.
                                WrapPanel_TabloAlani3.Children.Add(ucParametreOkuDecimal_);
                                break;
                            case 1://OkuYazDecimal
                                ucParametreOkuYazDecimal ucParametreOkuYazDecimal_ = new ucParametreOkuYazDecimal
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = drow["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(drow["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(drow["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazDecimal, drow["Address"].ToString(), ucParametreOkuYazDecimal_));

                                WrapPanel_TabloAlani3.Children.Add(ucParametreOkuYazDecimal_);
                                break;
                            case 2://OkuListe
                                ucParametreOkuListe ucParametreOkuListe_ = new ucParametreOkuListe
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = drow["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Liste = drow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuListe, drow["Address"].ToString(), ucParametreOkuListe_));

                                WrapPanel_TabloAlani3.Children.Add(ucParametreOkuListe_);
                                break;
                            case 3://OkuYazListe
                                ucParametreOkuYazListe ucParametreOkuYazListe_ = new ucParametreOkuYazListe
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Liste = drow["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(drow["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazListe, drow["Address"].ToString(), ucParametreOkuYazListe_));

                                WrapPanel_TabloAlani3.Children.Add(ucParametreOkuYazListe_);
                                break;
                            case 4://YarimRadyalGrafik
                                ucParametreYarimRadyalOlcerOku YarimRadyalGrafik = new ucParametreYarimRadyalOlcerOku
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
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
                                    Margin = new Thickness(5),
                                };

                                // Gauges of the advanced group are appended last to the shared
                                // gauge panel.
                                WrapPanel_GrafikAlani.Children.Add(YarimRadyalGrafik);

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.YarimRadyalGrafik, drow["Address"].ToString(), YarimRadyalGrafik));
                                break;
                            case 6://OkuYazCheckBox
                                ucParametreCheckBoxStatus ucOkuYazCheckBox = new ucParametreCheckBoxStatus
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
                                    Custom_Index = drow["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = drow["ParametreAdi"].ToString().Trim(),
                                    Custom_Address = int.Parse(drow["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(drow["ParametreDataType"])),
                                    Custom_TrueDeger = int.Parse(drow["TrueDeger"].ToString()),
                                    Custom_FalseDeger = int.Parse(drow["FalseDeger"].ToString()),
                                    Margin = new Thickness(0, 0, 0, araBosluk),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazCheckBox, drow["Address"].ToString().Trim(), ucOkuYazCheckBox));

                                // Advanced-group checkboxes also land in WrapPanel_TabloAlani3.
                                WrapPanel_TabloAlani3.Children.Add(ucOkuYazCheckBox);
                                break;
                            case 5://OkuYazRadyal
                                ucParametreSpeedLevel YarimRadyalGrafik_OkuYaz = new ucParametreSpeedLevel
                                {
                                    Name = "Parametre" + id.ToString(),
                                    Tag = id,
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
                                    Margin = new Thickness(5),
                                };

                                WrapPanel_GrafikAlani.Children.Add(YarimRadyalGrafik_OkuYaz);

                                EkranParametreListesi.Add(new EkranParametresi(id, ParametreNesneTurleri.OkuYazRadyal, drow["Address"].ToString(), YarimRadyalGrafik_OkuYaz));
                                break;


                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets each field's visibility for the driver in csGenel.SurucuId, shows the write button
        /// only when a visible field is writable, then starts a read of all fields. It runs one
        /// lookup for each eligible entry, so 30 such fields mean 30 queries plus one count.
        /// </summary>
        public void EkraniGuncelle()
        {
            // Collects the visible ids as ",id" pieces, for example ",12,15" for ids 12 and 15.
            // The leading comma is cut off before the IN list is built.
            string parametreId = "";
            for (int i = 0; i < EkranParametreListesi.Count; i++)
            {
                // Read gauges are skipped and keep their current visibility.
                if (EkranParametreListesi[i].ParametreNesneTuru != ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    int id = EkranParametreListesi[i].ID;

                    // Entries with an id of 0 or below are also left untouched.
                    if (id > 0)
                    {
                        // IFNULL turns a null Secim into 0, and the null check below covers a
                        // missing result, so a field with no mapping for this driver ends up
                        // hidden.
                        object result = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = " + csGenel.SurucuId.ToString() + " AND [ParametreId] = " + id.ToString(), "Secim");

                        if (result == null)
                        {
                            result = 0;
                        }

                        // Only the exact text "1" counts as selected; any other value, such as
                        // "2", hides the field.
                        bool secim = result.ToString() == "1";

                        UserControl ctrl = (UserControl)EkranParametreListesi[i].Nesne;

                        if (secim)
                        {
                            ctrl.Visibility = Visibility.Visible;

                            parametreId = parametreId + "," + id.ToString();
                        }
                        else
                        {
                            ctrl.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }

            // When no field is visible, the Write button is hidden.
            if (parametreId.Length > 0)
            {
                // Counts the visible ids whose kind is 1 or 3, the two kinds that
                // Btn_DegerleriYaz_Click writes. Visible checkbox or speed-level fields alone
                // therefore do not show the button. For ",12,15" the condition becomes IN (12,15).
                object result = DB.GetValue("SELECT COUNT([rowid]) AS SONUC FROM [T_Parametre] WHERE ([ParametreTuruNesnesi] = 1 OR [ParametreTuruNesnesi] = 3) AND [rowid] IN (" + parametreId.Substring(1, parametreId.Length - 1) + ")", "SONUC");

                if (result == null)
                {
                    result = 0;
                }

                // The count text is parsed with int.Parse; a null result has already become 0.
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
                // With no visible mapped field, there is nothing to write, so the button stays
                // hidden.
                Btn_DegerleriYaz.Visibility = Visibility.Collapsed;
            }

            // Not awaited. EkraniGuncelle returns once DegerleriOku reaches its first await, and
            // when called from the UI thread, as from Loaded, the rest of the pass continues there
            // between delays.
            DegerleriOku(false, true);
        }
        /// <summary>
        /// Loaded can fire again when the control is added back to the visual tree. Each time, it
        /// reapplies visibility and starts another read pass.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            EkraniGuncelle();
        }

        /// <summary>
        /// Returns the continuous-read state. DegerleriOku checks it after each entry to decide
        /// whether a failed read should stop the worker.
        /// </summary>
        public SeriPortOkumaDurumu SurekliOkuCalisiyorMu()
        {
            return SeriOkuDurumu;
        }

        /// <summary>
        /// toggleSW true is the continuous-read pass, which reads only read-only types (decimal,
        /// list, gauge). readAllStatus true with toggleSW false reads every type. Skipped entries
        /// do not count as failed reads.
        /// </summary>
        private async Task DegerleriOku(bool toggleSW, bool readAllStatus)
        {
            // Entries are read one at a time, each awaited before the next, in the order the
            // constructor built them.
            foreach (EkranParametresi eParam in EkranParametreListesi)
            {
                bool readSuccess = true;

                switch (eParam.ParametreNesneTuru)
                {
                    // Each cast matches the kind because the constructor records every control
                    // with the kind it was created as.
                    case ParametreNesneTurleri.OkuDecimal:
                        if (toggleSW || readAllStatus)
                        {
                            readSuccess = await ((ucParametreOkuDecimal)eParam.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazDecimal:
                        if (!toggleSW && readAllStatus)
                        {
                            readSuccess = await ((ucParametreOkuYazDecimal)eParam.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuListe:
                        if (toggleSW || readAllStatus)
                        {
                            readSuccess = await ((ucParametreOkuListe)eParam.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        if (!toggleSW && readAllStatus)
                        {
                            readSuccess = await ((ucParametreOkuYazListe)eParam.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.YarimRadyalGrafik:
                        if (toggleSW || readAllStatus)
                        {
                            readSuccess = await ((ucParametreYarimRadyalOlcerOku)eParam.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazRadyal:
                        if (!toggleSW && readAllStatus)
                        {
                            readSuccess = await ((ucParametreSpeedLevel)eParam.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazCheckBox:
                        if (!toggleSW && readAllStatus)
                        {
                            readSuccess = await ((ucParametreCheckBoxStatus)eParam.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                }

                // A failed read while continuous reading is running calls the toggle,
                // which sets the state to stopped. The worker then exits at its next check.
                if (!readSuccess && SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor)
                {
                    // This stops continuous reading whichever caller ran the pass, so a failed
                    // manual read also stops a running worker. The rest of the current pass still
                    // goes on.
                    Btn_DegerleriSurekliOku_Click();//Hata varsa döngüyü durdur.
                }

                // This pause comes after every entry, including entries that were skipped. It
                // does not block the calling thread; a full pass takes at least the entry count
                // times this interval.
                await Task.Delay(csGenel.GenelDegerOkuAraligiSleepSuresi);
            }

          
        }

        /// <summary>
        /// Worker body for continuous reading. Each pass reads only the read-only kinds, blocks
        /// this thread until the pass ends, and then sleeps. State and identity are checked only
        /// between passes, so a stop takes effect after the current pass and its sleep.
        /// </summary>
        private void work1()
        {
            while (true)
            {
                // The second condition ends a worker that a newer start has replaced, even when
                // the state has been set to running again.
                if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor || SeriOku != Thread.CurrentThread)
                {
                    return;
                }
                // .Wait() blocks only this worker thread until every entry of the pass and its
                // delay are done.
                DegerleriOku(true, false).Wait();
                // Pause between passes, so a full cycle lasts the pass time plus this sleep.
                Thread.Sleep(csGenel.GenelDegerOkuSleepSuresi);
            }
        }

        /// <summary>
        /// Manual read of every kind. It is not awaited, so the click handler returns at once while
        /// the pass runs.
        /// </summary>
        private void Btn_DegerleriOku_Click(object sender, RoutedEventArgs e)
        {
            DegerleriOku(false, true);
        }

        /// <summary>
        /// Switches continuous reading on or off. Starting sets the state before the thread is
        /// created, so the new worker's first check passes. Stopping only flips the state and does
        /// not wait for the worker. The method is public so that DegerleriOku can call it on a
        /// failed read.
        /// </summary>
        public void Btn_DegerleriSurekliOku_Click()
        {
            if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
            {
                // A worker that has not yet seen an earlier stop ends at its next check, as it is
                // no longer SeriOku, and the new thread waits for it first.
                Thread onceki = SeriOku;
                // Priority comes from csGenel. On the first start onceki is null, and Join returns
                // at once if the previous thread has already ended.
                SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor; SeriOku = new Thread(() => { onceki?.Join(); work1(); }) { Priority = csGenel.GenelDegerOkuThreadPriority }; SeriOku.Start();
            }
            else
            {
                // The worker sees this at its next check between passes and returns.
                SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
            }
        }

        /// <summary>
        /// Writes each visible writable field in list order. Because it is async void, the click
        /// returns at the first await and the writes continue on the UI thread.
        /// </summary>
        private async void Btn_DegerleriYaz_Click(object sender, RoutedEventArgs e)
        {
            foreach (EkranParametresi eParam in EkranParametreListesi)
            {
                // A parameter hidden for this driver is not written.
                if (((UserControl)eParam.Nesne).Visibility != Visibility.Visible)
                {
                    continue;
                }
                // Only the two writable kinds are written. Checkbox, speed-level and the read-only
                // kinds fall through with no write but still get the delay below.
                switch (eParam.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuYazDecimal:
                        if (!await ((ucParametreOkuYazDecimal)eParam.Nesne).Custom_CihazaDegeriYazAsync())
                        {
                            // The first failed write ends the whole run, so the fields after it
                            // are not written and no retry is made.
                            return;
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        if (!await ((ucParametreOkuYazListe)eParam.Nesne).Custom_CihazaDegeriYazAsync())
                        {
                            return;
                        }
                        break;
                }

                // Pause after every visible entry, written or not. With 10 visible fields, the run
                // waits at least 10 times this interval.
                await Task.Delay(csGenel.GenelDegerYazmaAraligiSleepSuresi);
            }

        }

        /// <summary>
        /// Enabling remote control also checks both remote input checkboxes and starts the
        /// heartbeat; disabling clears them and cancels it.
        /// </summary>
        private void ucParametreCheckBox_RTUEtkinlestir_CheckBoxChanged(object sender, EventArgs e)
        {
            if (ucParametreCheckBox_RTUEtkinlestir.CheckBoxSecim.IsChecked.GetValueOrDefault())
            {
              ucParametreCheckBox_UzaktanDijitalGirisEtkinlestir.CheckBoxSecim.IsChecked = true;
              ucParametreCheckBox_UzaktanAnalogGirisEtkinlestir.CheckBoxSecim.IsChecked = true;

              // Set before HeartbeatTimeout so the new loop writes on its first iteration.
              HeartbeatTime = true;

              HeartbeatTimeout(false);
            }
            else
            {
                ucParametreCheckBox_UzaktanDijitalGirisEtkinlestir.CheckBoxSecim.IsChecked = false;
                ucParametreCheckBox_UzaktanAnalogGirisEtkinlestir.CheckBoxSecim.IsChecked = false;

                // Cleared as well as cancelled, so a loop that has not yet seen the cancellation
                // skips the write.
                HeartbeatTime = false;

                HeartbeatTimeout(true);
            }
        }

        /// <summary>
        /// Sets the value to write and then either restarts the heartbeat loop (false) or only
        /// cancels it (true). It is public, so other code can start or stop the loop with the same
        /// flag, but the flag does not change HeartbeatTime.
        /// </summary>
        public void HeartbeatTimeout(bool notReadOtherPage)
        {
            SetTimeoutValue = 3000;
            if (!notReadOtherPage)
            {
                // Any earlier loop is cancelled before a new source replaces it, so repeated
                // enabling does not leave several loops writing together.
                heartbeatCancellationTokenSource?.Cancel();

                heartbeatCancellationTokenSource = new CancellationTokenSource();
                CancellationToken token = heartbeatCancellationTokenSource.Token;

                // The token goes both to the loop and to StartNew; if it is already cancelled
                // before the task starts, the task does not run.
                Task.Factory.StartNew(
                    () => TimeoutCheck(token),
                    token,
                    TaskCreationOptions.LongRunning,
                    TaskScheduler.Default);
            }
            else
            {
                // Only cancels; the source is kept, and the next start with false replaces it.
                heartbeatCancellationTokenSource?.Cancel();
            }
        }

        /// <summary>
        /// Heartbeat loop: about once a second, and only while HeartbeatTime is true, it writes
        /// SetTimeoutValue (3000 after HeartbeatTimeout) to register 41001 as a DWord. While
        /// HeartbeatTime is false, the loop keeps running and only waits.
        /// </summary>
        async Task TimeoutCheck(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                if (HeartbeatTime)
                {
                    await csGenel.WriteSingleRegisterAsync(41001, DataType.DWord, SetTimeoutValue);
                }

                // Cancelling the token makes this delay throw TaskCanceledException, which ends
                // the loop partway through the wait instead of after a full second. The while
                // check covers a cancellation that arrives during the write.
                await Task.Delay(1000, token);
            }
        }
    }
}
#pragma warning restore CA1416
