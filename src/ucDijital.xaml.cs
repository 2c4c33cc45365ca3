/*
 * Builds a WPF panel of parameter controls from table rows and runs their reads and writes. The
 * constructor takes the DataTable that DB.GetDataTable returns for a fixed SELECT text and picks
 * rows by ParametreIndex for six hard-coded groups. For each matching row it creates one control
 * chosen by the ParametreTuruNesnesi code, places it in a wrap panel and records it in
 * EkranParametreListesi. That list is the state everything else shares: EkraniGuncelle, run on
 * Loaded, shows or hides controls for csGenel.SurucuId and starts a full read; DegerleriOku reads
 * values; Btn_DegerleriYaz_Click writes visible editable ones. Continuous reading runs on a
 * separate thread that Btn_DegerleriSurekliOku_Click starts and stops, looping through work1 with
 * read-only passes until SeriOkuDurumu says stop.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

using System.IO.Ports;
using System.Data;
using System.Windows.Controls;


namespace BRIRAVAN
{
    /// <summary>
    /// Interaction logic for ucDijital.xaml
    /// </summary>
    public partial class ucDijital : UserControl
    {
        /// <summary>
        /// Pairs an AdresData and an UzunlukData value. Both setters are private and the shown code
        /// sets them only in the constructor, and default(Data) holds 0 for both.
        /// </summary>
        public struct Data {
            /// <summary>
            /// Stores both arguments as given, with no range check, so zero or negative values are
            /// kept unchanged.
            /// </summary>
            public Data(Int32 Adres, Int32 Uzunluk) {
                AdresData = Adres;
                UzunlukData = Uzunluk;
            }
            public Int32 AdresData { get; private set; }
            public Int32 UzunlukData { get; private set; }
        }

        /// <summary>
        /// Holds one entry per control the constructor creates, in creation order: group by group
        /// in the order of the six loops, and inside a group in the order of that group's index
        /// array. EkraniGuncelle, DegerleriOku and Btn_DegerleriYaz_Click all walk it by position
        /// and cast Nesne back according to ParametreNesneTuru, so the kind stored with each entry
        /// must match the control built for it. Gauge entries are included and are read like the
        /// others.
        /// </summary>
        private List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>();
        /// <summary>
        /// Holds the thread currently allowed to run work1. Each start replaces it with a new
        /// Thread, and work1 returns as soon as it finds it is no longer the thread held here.
        /// </summary>
        private Thread SeriOku;
        /// <summary>
        /// Continuous-read status, set only by Btn_DegerleriSurekliOku_Click. It is read by work1
        /// on the background thread and by DegerleriOku after each entry. It starts at Calismiyor,
        /// so nothing polls until the first toggle.
        /// </summary>
        private SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;

        public ucDijital()
        {
            // Must run first: the group boxes and wrap panels used below are named XAML elements
            // whose fields are filled in by InitializeComponent.
            InitializeComponent();

            // Each array lists the ParametreIndex strings of one group, and its order is the
            // display order inside that group's panel, not the query's ORDER BY. For example P01,
            // P81 and P02 appear in that order, even though P02 sorts before P81. An index in no
            // array gets no control even if its row comes back, and an index listed in two arrays
            // would produce two controls and two list entries.
            string[] speedrate = { "P01", "P81", "P02" }; //add parameter numbers
            string[] acceleration = { "P03", "P04" }; //add parameter numbers
            string[] currentprotection = { "P07", "P08", "P46" }; //add parameter numbers
            // Holds a single index; unlike the other five groups, this group gets no header text
            // in the Dil branch below.
            string[] controlmode = { "P52" }; //add parameter numbers
            string[] temperatureprotection = { "P107", "P108", "P109", "P47" }; //add parameter numbers
            string[] voltagethreshold = {"P05", "P06","P82"}; //add parameter numbers

            //labels and groupbox are named in here --------------------
            if (BRIRAVAN.Properties.Settings.Default.Dil == "1")
            {
                // These five headers are set only when the Dil setting is exactly the string "1".
                // For any other value they keep what the XAML gives them.
                speedrategrp.Header = "Hız Oranı";
                accelerationgrp.Header = "İvme";
                currentprotectiongrp.Header = "Akım Koruması";
                voltagethresholdgrp.Header ="Voltaj Eşiği";
                temperatureprotectiongrp.Header ="Sıcaklık Koruması";
            }


            // dtTemp is the DataTable that DB.GetDataTable returns for this SELECT text, which
            // filters V_Parametre on DijitalEkrani = 1 and ParametreGizle = 0. The loops below
            // read every column named here with r["..."], and DataRow throws for an unknown column
            // name, so a column dropped from the text breaks construction. The table is fetched
            // once and then scanned in full once per index string: 16 index strings and N rows
            // mean 16 × N row checks.
            DataTable dtTemp = DB.GetDataTable("SELECT\r\n       [rowid]\r\n      ,[ParametreIndex]\r\n      ,[ParametreTuruNesnesi]\r\n      ,[ParametreAdi]\r\n      ,[Sembol]\r\n      ,[DataFormat]\r\n      ,[Address]\r\n      ,[ParametreDataType]\r\n      ,[Scaling]\r\n      ,[MinValue]\r\n      ,[MaxValue]\r\n      ,[DijitalEkraniBoslukMiktari]\r\n      ,[Liste]\r\n      ,[RowCount]\r\n      ,[TrueDeger]\r\n      ,[FalseDeger]\r\n  FROM [V_Parametre] \r\n  WHERE [DijitalEkrani] = 1 AND ParametreGizle = 0\r\n  ORDER BY [ParametreIndex] ASC");

            // Speed-rate group. For each index string the whole table is scanned, and every row
            // whose trimmed ParametreIndex equals it gets a control. Duplicate rows for one index
            // therefore each yield a control, in table order.
            foreach (string spd in speedrate)
            {
                foreach (DataRow r in dtTemp.Rows)
                {
                    Int32 calismaTuruNesnesi;
                    // TryParse leaves calismaTuruNesnesi at 0 when the column is empty or not a
                    // number, so such a row is built as a case 0 read-only decimal control. A
                    // number outside 0 to 6 matches no case, and that row gets no control and no
                    // list entry.
                    Int32.TryParse(r["ParametreTuruNesnesi"].ToString().Trim(), out calismaTuruNesnesi);
                    // Both parses run for every row before the index match. A non-numeric rowid or
                    // DijitalEkraniBoslukMiktari anywhere in dtTemp makes Int32.Parse throw and
                    // ends construction, even when that row belongs to no group.
                    Int32 ID = Int32.Parse(r["rowid"].ToString().Trim());
                    Int32 boslukMiktari = Int32.Parse(r["DijitalEkraniBoslukMiktari"].ToString().Trim());
                    // A spacing of 0 is treated as 1, so rows that leave the spacing at 0 get the
                    // same gap as rows set to 1.
                    if (boslukMiktari == 0)
                    {
                        boslukMiktari = 1;
                    }
                    // Bottom margin in device-independent units: 5 plus 5 per step.
                    // DijitalEkraniBoslukMiktari 0 or 1 gives 10, 3 gives 20, and -1 gives 0. Only
                    // the table-style kinds use it; the gauge kinds 4 and 5 use a uniform margin
                    // of 5 instead.
                    Int32 alt_bosluk = 5 + (boslukMiktari * 5);

                    // String equality here is ordinal and case-sensitive after trimming, so " P01
                    // " matches "P01" but "p01" does not.
                    if (r["ParametreIndex"].ToString().Trim() == spd)
                    {
                        // The ParametreTuruNesnesi code picks both the control class and the
                        // ParametreNesneTurleri kind stored with it. Codes 1 and 3 are the two
                        // kinds that Btn_DegerleriYaz_Click writes and that EkraniGuncelle counts
                        // when deciding whether to show the write button.
                        switch (calismaTuruNesnesi)
                        {
                            case 0:
                                {
                                    // Read-only decimal. Sembol is trimmed, stripped of every
                                    // CR-LF pair and then broken into lines at semicolons, so
                                    // "A;B\r\nC" becomes "A\nBC". Scaling, MinValue and MaxValue
                                    // go through Decimal.Parse with the current culture's number
                                    // format, and an empty value in any of them throws. Name is
                                    // "Parametre" plus rowid, so rowid 42 gives "Parametre42", and
                                    // Tag holds the same ID as an Int32.
                                    ucParametreOkuDecimal ctrl = new ucParametreOkuDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    // The list entry keeps the raw Address text, while the control
                                    // gets it through Int32.Parse, which accepts surrounding white
                                    // space.
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuDecimal, r["Address"].ToString(), ctrl));
                                    // Table-style speed-rate controls go into
                                    // WrapPanel_TabloAlani, where the child order follows the
                                    // index array.
                                    WrapPanel_TabloAlani.Children.Add(ctrl);
                                }
                                break;
                            case 1:
                                {
                                    // Editable decimal, configured with the same row columns as
                                    // case 0. It is one of the two kinds that
                                    // Btn_DegerleriYaz_Click writes, and one of the kinds that
                                    // continuous passes skip.
                                    ucParametreOkuYazDecimal ctrl = new ucParametreOkuYazDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazDecimal, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani.Children.Add(ctrl);
                                }
                                break;
                            case 2:
                                {
                                    // Read-only list. Liste gets the same CR-LF removal and
                                    // semicolon-to-line treatment as Sembol. DataFormat, MinValue
                                    // and MaxValue are not read for this kind.
                                    ucParametreOkuListe ctrl = new ucParametreOkuListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani.Children.Add(ctrl);
                                }
                                break;
                            case 3:
                                {
                                    // Editable list. Unlike case 2 it sets no Custom_Sembol, so
                                    // the Sembol column is not used for this kind, and Scaling is
                                    // still parsed as Decimal.
                                    ucParametreOkuYazListe ctrl = new ucParametreOkuYazListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani.Children.Add(ctrl);
                                }
                                break;
                            case 4:
                                {
                                    // Half-gauge. Scaling, MinValue and MaxValue are parsed as
                                    // Double rather than Decimal, and the range is widened to
                                    // whole numbers: MinValue 0.5 and MaxValue 99.2 give a range
                                    // of 0 to 100, and -0.5 becomes -1.
                                    ucParametreYarimRadyalOlcerOku ctrl = new ucParametreYarimRadyalOlcerOku()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Margin = new Thickness(5)
                                    };
                                    // Gauges from every group go into the shared
                                    // WrapPanel_GrafikAlani, not the group's own panel. Their
                                    // order there follows the group order, then each group's index
                                    // order.
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    // EkraniGuncelle's visibility pass skips entries of this kind,
                                    // so it never hides a gauge. DegerleriOku still reads them in
                                    // both manual and continuous passes.
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.YarimRadyalGrafik, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 5:
                                {
                                    // Uses the same Double parsing and floor/ceiling range as case
                                    // 4, and also sets Custom_OkuGizle to true.
                                    ucParametreSpeedLevel ctrl = new ucParametreSpeedLevel()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Custom_OkuGizle = true,
                                        Margin = new Thickness(5)
                                    };
                                    // In this group, case 5 goes to the shared
                                    // WrapPanel_GrafikAlani.
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    // Stored as OkuYazRadyal. Manual and full reads cover this
                                    // kind, continuous passes skip it, and Btn_DegerleriYaz_Click
                                    // does not write it.
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazRadyal, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 6:
                                {
                                    // Status check box. Besides the texts it reads Address,
                                    // ParametreDataType and the TrueDeger and FalseDeger columns.
                                    // The last two must hold integers or Int32.Parse throws;
                                    // Sembol, Scaling and the range are not read for this kind.
                                    ucParametreCheckBoxStatus ctrl = new ucParametreCheckBoxStatus()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_TrueDeger = Int32.Parse(r["TrueDeger"].ToString()),
                                        Custom_FalseDeger = Int32.Parse(r["FalseDeger"].ToString()),
                                        Margin = new Thickness(0, 0, 0, alt_bosluk),
                                        HorizontalAlignment = HorizontalAlignment.Left
                                    };
                                    // Only the check-box kind passes a trimmed Address to the list
                                    // entry; the other kinds pass it untrimmed.
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazCheckBox, r["Address"].ToString().Trim(), ctrl));
                                    WrapPanel_TabloAlani.Children.Add(ctrl);
                                }
                                break;
                        }
                    }
                }
            }

            // Acceleration group. It uses the same full-table scan per index string and the same
            // case table as the speed-rate group, with table-style controls placed in
            // WrapPanel_TabloAlani2.
            foreach (string acc in acceleration)
            {
                foreach (DataRow r in dtTemp.Rows)
                {
                    Int32 calismaTuruNesnesi;
                    // As in the first group, an unparsable code falls back to 0 and produces a
                    // read-only decimal control.
                    Int32.TryParse(r["ParametreTuruNesnesi"].ToString().Trim(), out calismaTuruNesnesi);
                    Int32 ID = Int32.Parse(r["rowid"].ToString().Trim());
                    Int32 boslukMiktari = Int32.Parse(r["DijitalEkraniBoslukMiktari"].ToString().Trim());
                    if (boslukMiktari == 0)
                    {
                        boslukMiktari = 1;
                    }
                    // For example, a spacing of 2 gives alt_bosluk = 5 + 2 × 5 = 15.
                    Int32 alt_bosluk = 5 + (boslukMiktari * 5);

                    if (r["ParametreIndex"].ToString().Trim() == acc)
                    {
                        switch (calismaTuruNesnesi)
                        {
                            case 0:
                                {
                                    ucParametreOkuDecimal ctrl = new ucParametreOkuDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuDecimal, r["Address"].ToString(), ctrl));
                                    // Table-style acceleration controls land in
                                    // WrapPanel_TabloAlani2, in P03 then P04 order.
                                    WrapPanel_TabloAlani2.Children.Add(ctrl);
                                }
                                break;
                            case 1:
                                {
                                    // Custom_ParametreDataType comes from csGenel.IntToDataType
                                    // applied to Convert.ToInt32 of the column. Convert.ToInt32
                                    // throws on a DBNull value, so this column needs a value for
                                    // every matched row.
                                    ucParametreOkuYazDecimal ctrl = new ucParametreOkuYazDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazDecimal, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani2.Children.Add(ctrl);
                                }
                                break;
                            case 2:
                                {
                                    // Custom_Scaling is parsed as Decimal for the list kinds as
                                    // well, so an empty Scaling column throws here too.
                                    ucParametreOkuListe ctrl = new ucParametreOkuListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani2.Children.Add(ctrl);
                                }
                                break;
                            case 3:
                                {
                                    ucParametreOkuYazListe ctrl = new ucParametreOkuYazListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani2.Children.Add(ctrl);
                                }
                                break;
                            case 4:
                                {
                                    // The half-gauge still goes to the shared graphics panel, as
                                    // in every group.
                                    ucParametreYarimRadyalOlcerOku ctrl = new ucParametreYarimRadyalOlcerOku()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Margin = new Thickness(5)
                                    };
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.YarimRadyalGrafik, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 5:
                                {
                                    // The speed-level control uses the same settings as in the
                                    // other groups.
                                    ucParametreSpeedLevel ctrl = new ucParametreSpeedLevel()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Custom_OkuGizle = true,
                                        Margin = new Thickness(5)
                                    };
                                    // Unlike the other groups, a case 5 control in the
                                    // acceleration group goes into the group's own
                                    // WrapPanel_TabloAlani2 rather than WrapPanel_GrafikAlani. It
                                    // still keeps the uniform margin of 5 instead of alt_bosluk.
                                    WrapPanel_TabloAlani2.Children.Add(ctrl);
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazRadyal, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 6:
                                {
                                    ucParametreCheckBoxStatus ctrl = new ucParametreCheckBoxStatus()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_TrueDeger = Int32.Parse(r["TrueDeger"].ToString()),
                                        Custom_FalseDeger = Int32.Parse(r["FalseDeger"].ToString()),
                                        Margin = new Thickness(0, 0, 0, alt_bosluk),
                                        HorizontalAlignment = HorizontalAlignment.Left
                                    };
                                    // Trimmed Address, as in every check-box case.
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazCheckBox, r["Address"].ToString().Trim(), ctrl));
                                    WrapPanel_TabloAlani2.Children.Add(ctrl);
                                }
                                break;
                        }
                    }
                }
            }

            // Current-protection group, placed in WrapPanel_TabloAlani3. Apart from the target
            // panel, the loop body matches the speed-rate group.
            foreach (string current in currentprotection)
            {
                foreach (DataRow r in dtTemp.Rows)
                {
                    Int32 calismaTuruNesnesi;
                    Int32.TryParse(r["ParametreTuruNesnesi"].ToString().Trim(), out calismaTuruNesnesi);
                    Int32 ID = Int32.Parse(r["rowid"].ToString().Trim());
                    Int32 boslukMiktari = Int32.Parse(r["DijitalEkraniBoslukMiktari"].ToString().Trim());
                    if (boslukMiktari == 0)
                    {
                        boslukMiktari = 1;
                    }
                    // The gap comes from each row's own DijitalEkraniBoslukMiktari, so controls in
                    // one group can have different gaps below them.
                    Int32 alt_bosluk = 5 + (boslukMiktari * 5);

                    // This equality check comes after the parses above, so rows from other groups
                    // are still parsed here and can still throw.
                    if (r["ParametreIndex"].ToString().Trim() == current)
                    {
                        switch (calismaTuruNesnesi)
                        {
                            case 0:
                                {
                                    ucParametreOkuDecimal ctrl = new ucParametreOkuDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuDecimal, r["Address"].ToString(), ctrl));
                                    // Table-style current-protection controls go to
                                    // WrapPanel_TabloAlani3, in P07, P08, P46 order.
                                    WrapPanel_TabloAlani3.Children.Add(ctrl);
                                }
                                break;
                            case 1:
                                {
                                    ucParametreOkuYazDecimal ctrl = new ucParametreOkuYazDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazDecimal, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani3.Children.Add(ctrl);
                                }
                                break;
                            case 2:
                                {
                                    ucParametreOkuListe ctrl = new ucParametreOkuListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuListe, r["Address"].ToString(), ctrl));
                                    // Read-only list controls of this group also go to
                                    // WrapPanel_TabloAlani3.
                                    WrapPanel_TabloAlani3.Children.Add(ctrl);
                                }
                                break;
                            case 3:
                                {
                                    ucParametreOkuYazListe ctrl = new ucParametreOkuYazListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani3.Children.Add(ctrl);

                                }
                                break;
                            case 4:
                                {
                                    ucParametreYarimRadyalOlcerOku ctrl = new ucParametreYarimRadyalOlcerOku()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Margin = new Thickness(5)
                                    };
                                    // Both gauge kinds of this group go to the shared graphics
                                    // panel.
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.YarimRadyalGrafik, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 5:
                                {
                                    ucParametreSpeedLevel ctrl = new ucParametreSpeedLevel()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Custom_OkuGizle = true,
                                        Margin = new Thickness(5)
                                    };
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazRadyal, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 6:
                                {
                                    // The check box gets TrueDeger and FalseDeger as plain
                                    // integers from the row.
                                    ucParametreCheckBoxStatus ctrl = new ucParametreCheckBoxStatus()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_TrueDeger = Int32.Parse(r["TrueDeger"].ToString()),
                                        Custom_FalseDeger = Int32.Parse(r["FalseDeger"].ToString()),
                                        Margin = new Thickness(0, 0, 0, alt_bosluk),
                                        HorizontalAlignment = HorizontalAlignment.Left
                                    };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazCheckBox, r["Address"].ToString().Trim(), ctrl));
                                    WrapPanel_TabloAlani3.Children.Add(ctrl);
                                }
                                break;
                        }
                    }
                }
            }

            // Control-mode group with its single index. Matches land in WrapPanel_TabloAlani4.
            foreach (string ctrlm in controlmode)
            {
                foreach (DataRow r in dtTemp.Rows)
                {
                    Int32 calismaTuruNesnesi;
                    Int32.TryParse(r["ParametreTuruNesnesi"].ToString().Trim(), out calismaTuruNesnesi);
                    // The rowid parsed here becomes the list entry's ID. EkraniGuncelle later uses
                    // that ID to look up visibility and to build its IN list.
                    Int32 ID = Int32.Parse(r["rowid"].ToString().Trim());
                    Int32 boslukMiktari = Int32.Parse(r["DijitalEkraniBoslukMiktari"].ToString().Trim());
                    if (boslukMiktari == 0)
                    {
                        boslukMiktari = 1;
                    }
                    // Same spacing rule as above: 0 counts as 1, so the bottom margin is 10.
                    Int32 alt_bosluk = 5 + (boslukMiktari * 5);

                    // If no row has P52, for example because the query's DijitalEkrani or
                    // ParametreGizle filter left it out, this group's panel stays empty and
                    // nothing is added to the list.
                    if (r["ParametreIndex"].ToString().Trim() == ctrlm)
                    {
                        switch (calismaTuruNesnesi)
                        {
                            case 0:
                                {
                                    ucParametreOkuDecimal ctrl = new ucParametreOkuDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuDecimal, r["Address"].ToString(), ctrl));
                                    // Table-style control-mode controls go to
                                    // WrapPanel_TabloAlani4.
                                    WrapPanel_TabloAlani4.Children.Add(ctrl);
                                }
                                break;
                            case 1:
                                {
                                    ucParametreOkuYazDecimal ctrl = new ucParametreOkuYazDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazDecimal, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani4.Children.Add(ctrl);
                                }
                                break;
                            case 2:
                                {
                                    ucParametreOkuListe ctrl = new ucParametreOkuListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani4.Children.Add(ctrl);
                                }
                                break;
                            case 3:
                                {
                                    // The editable list of this group also goes to
                                    // WrapPanel_TabloAlani4, and the write button considers it
                                    // like any other.
                                    ucParametreOkuYazListe ctrl = new ucParametreOkuYazListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani4.Children.Add(ctrl);
                                }
                                break;
                            case 4:
                                {
                                    ucParametreYarimRadyalOlcerOku ctrl = new ucParametreYarimRadyalOlcerOku()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Margin = new Thickness(5)
                                    };
                                    // Gauges of this group go to the shared graphics panel as
                                    // well.
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.YarimRadyalGrafik, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 5:
                                {
                                    ucParametreSpeedLevel ctrl = new ucParametreSpeedLevel()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Custom_OkuGizle = true,
                                        Margin = new Thickness(5)
                                    };
                                    // The speed-level control of this group goes to the shared
                                    // graphics panel.
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazRadyal, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 6:
                                {
                                    // The check box is configured as in the other groups, with a
                                    // trimmed Address in its list entry.
                                    ucParametreCheckBoxStatus ctrl = new ucParametreCheckBoxStatus()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_TrueDeger = Int32.Parse(r["TrueDeger"].ToString()),
                                        Custom_FalseDeger = Int32.Parse(r["FalseDeger"].ToString()),
                                        Margin = new Thickness(0, 0, 0, alt_bosluk),
                                        HorizontalAlignment = HorizontalAlignment.Left
                                    };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazCheckBox, r["Address"].ToString().Trim(), ctrl));
                                    WrapPanel_TabloAlani4.Children.Add(ctrl);
                                }
                                break;
                        }
                    }
                }
            }

            // Temperature-protection group, placed in WrapPanel_TabloAlani5 in the order of its
            // four index strings.
            foreach (string tmpr in temperatureprotection)
            {
                foreach (DataRow r in dtTemp.Rows)
                {
                    Int32 calismaTuruNesnesi;
                    Int32.TryParse(r["ParametreTuruNesnesi"].ToString().Trim(), out calismaTuruNesnesi);
                    Int32 ID = Int32.Parse(r["rowid"].ToString().Trim());
                    // A non-numeric spacing in any row throws here, as in every group loop.
                    Int32 boslukMiktari = Int32.Parse(r["DijitalEkraniBoslukMiktari"].ToString().Trim());
                    if (boslukMiktari == 0)
                    {
                        boslukMiktari = 1;
                    }
                    Int32 alt_bosluk = 5 + (boslukMiktari * 5);

                    // The array order is P107, P108, P109, then P47, so P47's control is placed
                    // last in WrapPanel_TabloAlani5 regardless of where the query sorts it.
                    if (r["ParametreIndex"].ToString().Trim() == tmpr)
                    {
                        switch (calismaTuruNesnesi)
                        {
                            case 0:
                                {
                                    ucParametreOkuDecimal ctrl = new ucParametreOkuDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuDecimal, r["Address"].ToString(), ctrl));
                                    // Table-style temperature-protection controls go to
                                    // WrapPanel_TabloAlani5.
                                    WrapPanel_TabloAlani5.Children.Add(ctrl);
                                }
                                break;
                            case 1:
                                {
                                    ucParametreOkuYazDecimal ctrl = new ucParametreOkuYazDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazDecimal, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani5.Children.Add(ctrl);
                                }
                                break;
                            case 2:
                                {
                                    ucParametreOkuListe ctrl = new ucParametreOkuListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani5.Children.Add(ctrl);
                                }
                                break;
                            case 3:
                                {
                                    // The editable list of this group goes to
                                    // WrapPanel_TabloAlani5 without a Sembol text.
                                    ucParametreOkuYazListe ctrl = new ucParametreOkuYazListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani5.Children.Add(ctrl);
                                }
                                break;
                            case 4:
                                {
                                    ucParametreYarimRadyalOlcerOku ctrl = new ucParametreYarimRadyalOlcerOku()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Margin = new Thickness(5)
                                    };
                                    // The half-gauge of this group goes to the shared graphics
                                    // panel.
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.YarimRadyalGrafik, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 5:
                                {
                                    ucParametreSpeedLevel ctrl = new ucParametreSpeedLevel()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Custom_OkuGizle = true,
                                        Margin = new Thickness(5)
                                    };
                                    // The speed-level control of this group goes to the shared
                                    // graphics panel.
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazRadyal, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 6:
                                {
                                    ucParametreCheckBoxStatus ctrl = new ucParametreCheckBoxStatus()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_TrueDeger = Int32.Parse(r["TrueDeger"].ToString()),
                                        Custom_FalseDeger = Int32.Parse(r["FalseDeger"].ToString()),
                                        Margin = new Thickness(0, 0, 0, alt_bosluk),
                                        HorizontalAlignment = HorizontalAlignment.Left
                                    };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazCheckBox, r["Address"].ToString().Trim(), ctrl));
                                    WrapPanel_TabloAlani5.Children.Add(ctrl);
                                }
                                break;
                        }
                    }
                }
            }

            // Voltage-threshold group, placed in WrapPanel_TabloAlani6. It is the last loop, so
            // its entries end EkranParametreListesi and are read and written last in every pass.
            foreach (string tresi in voltagethreshold)
            {
                foreach (DataRow r in dtTemp.Rows)
                {
                    Int32 calismaTuruNesnesi;
                    Int32.TryParse(r["ParametreTuruNesnesi"].ToString().Trim(), out calismaTuruNesnesi);
                    // The rowid must be numeric here as well, even for rows outside this group.
                    Int32 ID = Int32.Parse(r["rowid"].ToString().Trim());
                    Int32 boslukMiktari = Int32.Parse(r["DijitalEkraniBoslukMiktari"].ToString().Trim());
                    if (boslukMiktari == 0)
                    {
                        boslukMiktari = 1;
                    }
                    Int32 alt_bosluk = 5 + (boslukMiktari * 5);

                    // Matches are placed in P05, P06, P82 order.
                    if (r["ParametreIndex"].ToString().Trim() == tresi)
                    {
                        switch (calismaTuruNesnesi)
                        {
                            case 0:
                                {
                                    ucParametreOkuDecimal ctrl = new ucParametreOkuDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuDecimal, r["Address"].ToString(), ctrl));
                                    // Table-style voltage-threshold controls go to
                                    // WrapPanel_TabloAlani6.
                                    WrapPanel_TabloAlani6.Children.Add(ctrl);
                                }
                                break;
                            case 1:
                                {
                                    ucParametreOkuYazDecimal ctrl = new ucParametreOkuYazDecimal() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Custom_DataFormat = r["DataFormat"].ToString().Trim(), Custom_MaxValue = Decimal.Parse(r["MaxValue"].ToString().Trim()), Custom_MinValue = Decimal.Parse(r["MinValue"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazDecimal, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani6.Children.Add(ctrl);
                                }
                                break;
                            case 2:
                                {
                                    ucParametreOkuListe ctrl = new ucParametreOkuListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani6.Children.Add(ctrl);
                                }
                                break;
                            case 3:
                                {
                                    // The editable list of this group goes to
                                    // WrapPanel_TabloAlani6.
                                    ucParametreOkuYazListe ctrl = new ucParametreOkuYazListe() { Name = "Parametre" + ID.ToString(), Tag = ID, Custom_Index = r["ParametreIndex"].ToString().Trim(), Custom_Aciklama = r["ParametreAdi"].ToString().Trim(), Custom_Liste = r["Liste"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'), Custom_Address = Int32.Parse(r["Address"].ToString()), Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])), Custom_Scaling = Decimal.Parse(r["Scaling"].ToString().Trim()), Margin = new Thickness(0, 0, 0, alt_bosluk), HorizontalAlignment = HorizontalAlignment.Left };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazListe, r["Address"].ToString(), ctrl));
                                    WrapPanel_TabloAlani6.Children.Add(ctrl);
                                }
                                break;
                            case 4:
                                {
                                    ucParametreYarimRadyalOlcerOku ctrl = new ucParametreYarimRadyalOlcerOku()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Margin = new Thickness(5)
                                    };
                                    // The half-gauge of this group goes to the shared graphics
                                    // panel, after all gauges from earlier groups.
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.YarimRadyalGrafik, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 5:
                                {
                                    ucParametreSpeedLevel ctrl = new ucParametreSpeedLevel()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Sembol = r["Sembol"].ToString().Trim().Replace("\r\n", "").Replace(';', '\n'),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_Scaling = Double.Parse(r["Scaling"].ToString().Trim()),
                                        Custom_DataFormat = r["DataFormat"].ToString().Trim(),
                                        Custom_MinValue = Math.Floor(Double.Parse(r["MinValue"].ToString().Trim())),
                                        Custom_MaxValue = Math.Ceiling(Double.Parse(r["MaxValue"].ToString().Trim())),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Custom_OkuGizle = true,
                                        Margin = new Thickness(5)
                                    };
                                    // The speed-level control of this group goes to the shared
                                    // graphics panel too.
                                    WrapPanel_GrafikAlani.Children.Add(ctrl);
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazRadyal, r["Address"].ToString(), ctrl));
                                }
                                break;
                            case 6:
                                {
                                    ucParametreCheckBoxStatus ctrl = new ucParametreCheckBoxStatus()
                                    {
                                        Name = "Parametre" + ID.ToString(),
                                        Tag = ID,
                                        Custom_Index = r["ParametreIndex"].ToString().Trim(),
                                        Custom_Aciklama = r["ParametreAdi"].ToString().Trim(),
                                        Custom_Address = Int32.Parse(r["Address"].ToString()),
                                        Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(r["ParametreDataType"])),
                                        Custom_TrueDeger = Int32.Parse(r["TrueDeger"].ToString()),
                                        Custom_FalseDeger = Int32.Parse(r["FalseDeger"].ToString()),
                                        Margin = new Thickness(0, 0, 0, alt_bosluk),
                                        HorizontalAlignment = HorizontalAlignment.Left
                                    };
                                    EkranParametreListesi.Add(new EkranParametresi(ID, ParametreNesneTurleri.OkuYazCheckBox, r["Address"].ToString().Trim(), ctrl));
                                    // The check box of this group goes to WrapPanel_TabloAlani6.
                                    WrapPanel_TabloAlani6.Children.Add(ctrl);
                                }
                                break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sets the visibility of each non-gauge control from the Secim value that DB.GetValue
        /// returns for csGenel.SurucuId and that entry's ID. It then uses the visible IDs to decide
        /// whether the write button is shown, and finally starts a full read. UserControl_Loaded
        /// calls it, and since it is public, other code can call it as well.
        /// </summary>
        public void EkraniGuncelle()
        {
            // A comma-prefixed list of the IDs made visible: visible IDs 3 and 7 build ",3,7". The
            // leading comma is cut off before the IN clause.
            String IdList = "";
            object oTemp;
            for (Int32 i = 0; i < EkranParametreListesi.Count; i++)
            {
                // Gauge entries are left out entirely: their visibility is never changed here, and
                // their IDs never enter IdList.
                if (EkranParametreListesi[i].ParametreNesneTuru != ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    Int32 P_ID = EkranParametreListesi[i].ID;
                    // Entries with an ID of 0 or below keep their current visibility and are not
                    // looked up.
                    if (P_ID > 0)
                    {
                        // The query text is built by concatenating csGenel.SurucuId and P_ID as
                        // numbers. IFNULL turns a NULL Secim into 0.
                        oTemp = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = " + csGenel.SurucuId.ToString() + " AND [ParametreId] = " + P_ID.ToString(), "Secim");
                        // A null result, such as when no row pairs this ID with the current
                        // SurucuId, counts as 0 and hides the control.
                        if (oTemp == null) { oTemp = 0; }
                        // Only a value whose text is exactly "1" shows the control; values such as
                        // 0, 2 or "true" hide it.
                        Boolean blnKontrol = oTemp.ToString() == "1";
                        UserControl c = (UserControl)EkranParametreListesi[i].Nesne;
                        if (blnKontrol)
                        {
                            c.Visibility = Visibility.Visible;
                            IdList = IdList + "," + P_ID.ToString();
                        }
                        else
                        {
                            // Collapsed rather than Hidden, so a hidden control takes no space and
                            // the wrap panel closes the gap.
                            c.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }

            // When nothing is visible the write button is hidden.
            if (IdList.Length > 0)
            {
                // Counts how many of the visible IDs are of kind 1 or 3, the two kinds
                // Btn_DegerleriYaz_Click writes; IdList ",3,7" becomes "IN (3,7)". Any count above
                // 0 shows the button, so one visible editable decimal or list is enough.
                oTemp = DB.GetValue("SELECT COUNT([rowid]) AS SONUC FROM [T_Parametre] WHERE ([ParametreTuruNesnesi] = 1 OR [ParametreTuruNesnesi] = 3) AND [rowid] IN (" + IdList.Substring(1, IdList.Length - 1) + ")", "SONUC");
                // A null count is treated as 0, which hides the button.
                if (oTemp == null) { oTemp = 0; }
                if (Int32.Parse(oTemp.ToString()) > 0)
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
                // With no visible non-gauge entry, the count query is not run at all.
                Btn_DegerleriYaz.Visibility = Visibility.Collapsed;
            }
            // The returned Task is not awaited. EkraniGuncelle returns at the first await inside
            // DegerleriOku, and the rest of the full read continues on the UI dispatcher between
            // other UI work. Hidden controls are read too, because DegerleriOku does not check
            // visibility.
            DegerleriOku(false, true);
        }

        /// <summary>
        /// Loaded can be raised again when the control re-enters the visual tree. Each time,
        /// visibility and the write button are recomputed and another unawaited full read is
        /// started.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            EkraniGuncelle();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Returns the status field as it is at the moment of the call. DegerleriOku checks it
        /// after each entry.
        /// </summary>
        public SeriPortOkumaDurumu SurekliOkuCalisiyorMu()
        {
            return SeriOkuDurumu;
        }

        /// <summary>
        /// True only while the status equals Calisiyor.
        /// </summary>
        private Boolean SurekliOkuKontrol()
        {
            return SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor;
        }

        /// <summary>
        /// Walks every list entry in order and, for the kinds the two flags select, awaits
        /// Custom_CihazDegeriOkuAsync one entry at a time, with a pause after each entry. With
        /// toggleSW false and readAllStatus true (manual button and EkraniGuncelle), all seven
        /// kinds are read. With toggleSW true and readAllStatus false (work1), only OkuDecimal,
        /// OkuListe and YarimRadyalGrafik are read. With both false nothing is read, and with both
        /// true only those three read-only kinds are read.
        /// </summary>
        private async Task DegerleriOku(Boolean toggleSW, Boolean readAllStatus)
        {
            for (Int32 i = 0; i < EkranParametreListesi.Count; i++)
            {
                // Stays true for any entry this pass skips, so only a failed read counts.
                Boolean sonuc = true;
                // Each cast relies on the kind stored by the constructor matching the control it
                // built for that entry.
                switch (EkranParametreListesi[i].ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuDecimal:
                        if (toggleSW || readAllStatus)
                        {
                            // A false result counts as a failed read in the check below. The await
                            // means reads within one pass never overlap.
                            sonuc = await ((ucParametreOkuDecimal)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazDecimal:
                        if (!toggleSW && readAllStatus)
                        {
                            sonuc = await ((ucParametreOkuYazDecimal)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuListe:
                        if (toggleSW || readAllStatus)
                        {
                            sonuc = await ((ucParametreOkuListe)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        if (!toggleSW && readAllStatus)
                        {
                            sonuc = await ((ucParametreOkuYazListe)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.YarimRadyalGrafik:
                        if (toggleSW || readAllStatus)
                        {
                            // Gauges are read in both manual and continuous passes, regardless of
                            // visibility.
                            sonuc = await ((ucParametreYarimRadyalOlcerOku)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazRadyal:
                        if (!toggleSW && readAllStatus)
                        {
                            // OkuYazRadyal is the kind stored for ucParametreSpeedLevel controls,
                            // and it is read only in full passes.
                            sonuc = await ((ucParametreSpeedLevel)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazCheckBox:
                        if (!toggleSW && readAllStatus)
                        {
                            sonuc = await ((ucParametreCheckBoxStatus)EkranParametreListesi[i].Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                }

                // When a read failed while continuous reading runs, the continuous-read toggle is
                // called.
                if ((sonuc == false) && (SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor))
                {
                    // With the status at Calisiyor, the toggle sets it to Calismiyor, so it runs
                    // at most once per pass: later failures in the same pass see Calismiyor and
                    // skip it. The pass itself continues through the remaining entries, and work1
                    // stops at its next check. When this pass runs under work1, the toggle runs
                    // off the UI thread.
                    Btn_DegerleriSurekliOku_Click();
                }
                // The pause follows every entry, skipped or read, so a pass lasts at least Count ×
                // csGenel.GenelDegerOkuAraligiSleepSuresi. For example, 20 entries with a pause of
                // 50 take at least 1000 of the same units, even when continuous passes read only a
                // few of them.
                await Task.Delay(csGenel.GenelDegerOkuAraligiSleepSuresi);
            }
        }

        /// <summary>
        /// Runs on the thread started by Btn_DegerleriSurekliOku_Click. It repeats read-only
        /// passes until the status is Calismiyor or a newer thread has replaced it, which is
        /// checked only at the top of each pass.
        /// </summary>
        private void work1()
        {
            while (true)
            {
                // A thread that finds SeriOku pointing at a newer thread returns even while the
                // status is Calisiyor. That is how a quick stop and restart retires the old loop.
                if ((SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor) || SeriOku != Thread.CurrentThread)
                {
                    return;
                }
                // Wait blocks this thread until the whole pass ends, so one loop's passes never
                // overlap. The thread has no synchronization context, so the awaits inside
                // DegerleriOku resume on pool threads rather than waiting for this blocked one.
                DegerleriOku(true, false).Wait();
                // This pause between passes adds to the per-entry pauses inside DegerleriOku, and
                // a stop requested during it is seen only when it ends.
                Thread.Sleep(csGenel.GenelDegerOkuSleepSuresi);
            }
        }

        /// <summary>
        /// Manual button: a full read of all kinds, not awaited, so a click while a pass is running
        /// starts another pass alongside it.
        /// </summary>
        private void Btn_DegerleriOku_Click(object sender, RoutedEventArgs e)
        {
            DegerleriOku(false, true);
        }

        /// <summary>
        /// Toggles continuous reading. Any status other than Calismiyor switches to Calismiyor and
        /// leaves the thread to end on its own; Calismiyor starts a new thread. It takes no event
        /// arguments, and DegerleriOku calls it only while the status is Calisiyor, so that call
        /// always takes the stop branch.
        /// </summary>
        public void Btn_DegerleriSurekliOku_Click()
        {
            if (!(SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor))
            {
                // Only the flag changes. SeriOku still refers to the old thread, which returns at
                // its next check, up to one pass and one sleep later.
                SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
            }
            else
            {
                // The status is set before the thread starts, so work1 sees Calisiyor on its first
                // check. The new thread first waits for a loop that has not yet seen the stop,
                // which ends at its next check, as it is no longer SeriOku.
                SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
                // The previous thread is captured in a local before SeriOku is replaced. Reading
                // SeriOku inside the lambda would give the new thread itself, and a thread joining
                // itself never returns. onceki is null on the first start.
                Thread onceki = SeriOku;
                // After quick stop/start clicks each new thread joins its predecessor, so the
                // threads form a chain and only one at a time gets past its Join into work1.
                SeriOku = new Thread(() => { onceki?.Join(); work1(); });
                // The thread is started only after SeriOku holds it, so work1's identity check
                // passes on its first run.
                SeriOku.Start();
            }
        }

        /// <summary>
        /// Writes the visible editable values one at a time in list order, awaiting each write. The
        /// first write that returns false ends the method: entries before it stay written, and
        /// entries after it are not tried. For example, with visible entries A (editable decimal,
        /// succeeds), B (read-only), C (editable list, fails) and D (editable decimal), A is
        /// written, B costs only a pause, C fails and D is never attempted.
        /// </summary>
        private async void Btn_DegerleriYaz_Click(object sender, RoutedEventArgs e)
        {
            for (Int32 i = 0; i < EkranParametreListesi.Count; i++)
            {
                // A parameter hidden for this driver is not written.
                if (((UserControl)EkranParametreListesi[i].Nesne).Visibility != Visibility.Visible)
                {
                    continue;
                }
                // Only OkuYazDecimal and OkuYazListe are written. OkuYazRadyal and OkuYazCheckBox
                // entries are read in full passes but get no write here.
                switch (EkranParametreListesi[i].ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuYazDecimal:
                        if (await ((ucParametreOkuYazDecimal)EkranParametreListesi[i].Nesne).Custom_CihazaDegeriYazAsync() == false)
                        {
                            return;
                        }
                        break;
                    case ParametreNesneTurleri.OkuYazListe:
                        if (await ((ucParametreOkuYazListe)EkranParametreListesi[i].Nesne).Custom_CihazaDegeriYazAsync() == false)
                        {
                            return;
                        }
                        break;
                }
                // The pause follows every visible entry, including read-only ones and gauges that
                // wrote nothing. Hidden entries skip it because they continue before reaching this
                // line.
                await Task.Delay(csGenel.GenelDegerYazmaAraligiSleepSuresi);
            }
        }
    }
}
