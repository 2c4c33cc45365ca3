/*
 * Builds a screen of device parameter controls from database rows and keeps their values in step
 * with the device. The constructor loads the rows marked for this screen once. For four fixed
 * groups of parameter indices it creates one control per matching row, places it in that group's
 * panel or the shared chart panel, and records it in EkranParametreListesi. Every later step walks
 * that list: EkraniGuncelle runs on Loaded, sets visibility and the Write button, then starts a
 * read. Reads run per click or on a polling thread, and writes go out in list order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using BRIRAVAN.Properties;

namespace BRIRAVAN
{
    public partial class ucOutputs
    {
        /// <summary>
        /// Every control is created here, before the control is loaded, so EkranParametreListesi is
        /// complete by the time Loaded calls EkraniGuncelle and the first read pass starts.
        /// </summary>
        public ucOutputs()
        {
            // Must run before the label and header assignments below, because the named XAML
            // elements such as outputslabel and the group boxes are only assigned by it.
            InitializeComponent();
            // Only a Dil setting of exactly "1" replaces the label and the four group headers with
            // the texts set here; any other value leaves them unchanged.
            if (Settings.Default.Dil == "1")
            {
                outputslabel.Content = "GİRİŞLER/ÇIKIŞLAR";
                relaygrp.Header = "Röle";
                inputgrp.Header = "Giriş";
                contactorgrp.Header = "Kontaktör / Şönt Direnci";
                controlgrp.Header = "Kontrol";
            }

            // The query runs once, and its single DataTable is scanned by all four group loops
            // below. Only rows flagged for this screen and not hidden come back, sorted by
            // ParametreIndex. A row whose index is in none of the four group arrays is loaded but
            // never turned into a control.
            var q = DB.GetDataTable
            (
                "SELECT" +
                "\r\n       [rowid]" +
                "\r\n      ,[ParametreIndex]" +
                "\r\n      ,[ParametreTuruNesnesi]" +
                "\r\n      ,[ParametreAdi]" +
                "\r\n      ,[Sembol]" +
                "\r\n      ,[DataFormat]" +
                "\r\n      ,[MinValue]" +
                "\r\n      ,[MaxValue]" +
                "\r\n      ,[Address]" +
                "\r\n      ,[ParametreDataType]" +
                "\r\n      ,[Scaling]" +
                "\r\n      ,[CikislarEkraniBoslukMiktari]" +
                "\r\n      ,[Liste]" +
                "\r\n      ,[RowCount]" +
                "\r\n      ,[TrueDeger]" +
                "\r\n      ,[FalseDeger]" +
                "\r\n      ,[OkumaAlaniVarsayilanDeger]" +
                "\r\n  FROM [V_Parametre] " +
                "\r\n  WHERE [CikislarEkrani] = 1 AND [ParametreGizle] = 0" +
                "\r\n  ORDER BY [ParametreIndex] ASC"
            );
            // Relay group. For each index in relay, every row is checked, so controls appear in
            // the array's order (P48, P66, P65, P84) rather than the query's sort order. The work
            // grows as indices times rows.
            for (var c = 0; c < relay.Length; c++)
            {
                var ss = relay[c];
                // Rows are walked in the query's ParametreIndex order, so when several rows share
                // one index, each gets its own control, in that order.
                foreach (DataRow dr in q.Rows)
                {
                    // A non-numeric ParametreTuruNesnesi leaves pTuru at 0 instead of throwing. A
                    // row whose value matches none of the seven cases below gets no control and no
                    // list entry.
                    int.TryParse(dr["ParametreTuruNesnesi"].ToString().Trim(), out var pTuru);
                    // These parses run for every row before the index match. A single row with a
                    // non-numeric rowid or spacing value throws FormatException and stops the
                    // whole constructor, even when that row belongs to no group.
                    int rowId = int.Parse(dr["rowid"].ToString().Trim());
                    // A database null in this column becomes an empty string through ToString,
                    // which int.Parse also rejects.
                    int bosluk = int.Parse(dr["CikislarEkraniBoslukMiktari"].ToString().Trim());
                    // A spacing of zero is treated as one, so zero and one give the same margin.
                    if (bosluk == 0)
                    {
                        bosluk = 1;
                    }

                    // The bottom margin grows by five units per spacing step: a spacing of 0 or 1
                    // gives 10, and 3 gives 20. Only the table controls use it; the two chart
                    // cases use a fixed margin of 5.
                    int margin = 5 + (bosluk * 5);
                    // This is an ordinal, case-sensitive comparison of the trimmed row index with
                    // the group entry, so a stored "P9" would not match "P09".
                    if (dr["ParametreIndex"].ToString().Trim() == ss)
                    {
                        // The numeric type from the row picks the control class. The enum members
                        // are cast to int because pTuru was parsed as one.
                        switch (pTuru)
                        {
                            // Read-only decimal. The control gets the label, symbol text, register
                            // address, data type, scaling, display format and the allowed range.
                            case (int)ParametreNesneTurleri.OkuDecimal:
                            {
                                // Name is "Parametre" followed by the rowid, so rowid 12 gives
                                // "Parametre12", and Tag holds the same rowid as a boxed int.
                                // Sembol loses the platform newline sequence and each ';' becomes
                                // a line break, so "A;B" shows on two lines.
                                var ucOkuDecimal = new ucParametreOkuDecimal
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(dr["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(dr["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                // The list entry is what later visibility updates, reads and
                                // writes walk. Its order, set by these group loops, is therefore
                                // the order of device traffic.
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuDecimal, dr["Address"].ToString(), ucOkuDecimal));
                                // Relay-group table controls go into the first table panel, where
                                // the WrapPanel lays them out left to right and wraps.
                                WrapPanel_TabloAlani.Children.Add(ucOkuDecimal);
                                break;
                            }
                            // Read/write decimal. It is built from the same columns as the
                            // read-only case. Only the control class and the list type differ, and
                            // that type later decides whether polling reads it and whether the
                            // Write button writes it.
                            case (int)ParametreNesneTurleri.OkuYazDecimal:
                            {
                                // decimal.Parse uses the current culture, so the separators stored
                                // in Scaling, MinValue and MaxValue are read according to the
                                // machine's culture settings.
                                var ucOkuYazDecimal = new ucParametreOkuYazDecimal
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(dr["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(dr["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                // As in every table case, the entry is registered before the panel
                                // add; the order of these two steps has no effect on the list
                                // order.
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazDecimal, dr["Address"].ToString(), ucOkuYazDecimal));
                                WrapPanel_TabloAlani.Children.Add(ucOkuYazDecimal);
                                break;
                            }
                            // Read-only list. Instead of format and range it gets Liste,
                            // transformed the same way as Sembol, so a stored "Off;On" becomes two
                            // lines.
                            case (int)ParametreNesneTurleri.OkuListe:
                            {
                                var ucOkuListe = new ucParametreOkuListe
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Liste = dr["Liste"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                // Registered under the OkuListe type, which polling passes read.
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuListe, dr["Address"].ToString(), ucOkuListe));
                                WrapPanel_TabloAlani.Children.Add(ucOkuListe);
                                break;
                            }
                            // Read/write list. Like the checkbox case, it sets no Sembol, and it
                            // has no format or range.
                            case (int)ParametreNesneTurleri.OkuYazListe:
                            {
                                var ucOkuYazListe = new ucParametreOkuYazListe
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Liste = dr["Liste"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                // Registered under OkuYazListe, one of the two types the Write
                                // button sends to the device.
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazListe, dr["Address"].ToString(), ucOkuYazListe));
                                WrapPanel_TabloAlani.Children.Add(ucOkuYazListe);
                                break;
                            }
                            // Half-radial gauge. Scaling and range are doubles, and the range is
                            // widened outward to whole numbers: MinValue -2.5 becomes -3 and
                            // MaxValue 7.2 becomes 8. It ignores the spacing column and always
                            // uses a margin of 5 on all sides.
                            case (int)ParametreNesneTurleri.YarimRadyalGrafik:
                            {
                                // Unlike the decimal range of the table controls, Custom_MinValue
                                // and Custom_MaxValue here are doubles already rounded by
                                // Math.Floor and Math.Ceiling.
                                var ucYarimRadyal = new ucParametreYarimRadyalOlcerOku
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(dr["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(dr["MaxValue"].ToString().Trim())),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Margin = new Thickness(5)
                                };
                                // All four groups put their charts into this one shared panel, so
                                // charts from different groups sit together, in group order.
                                WrapPanel_GrafikAlani.Children.Add(ucYarimRadyal);
                                // Entries of this type are skipped by EkraniGuncelle's visibility
                                // pass, so they stay visible whatever the driver selection says.
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.YarimRadyalGrafik, dr["Address"].ToString(), ucYarimRadyal));
                                break;
                            }
                            // Read/write radial control. It uses the same range handling as the
                            // gauge, plus a starting value from OkumaAlaniVarsayilanDeger and
                            // Custom_OkuGizle switched on.
                            case (int)ParametreNesneTurleri.OkuYazRadyal:
                            {
                                // Custom_Double is parsed from OkumaAlaniVarsayilanDeger, so that
                                // column has to hold a number for every row of this type or the
                                // constructor throws.
                                var ucOkuYazRadyal = new ucParametreSpeedLevel
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(dr["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(dr["MaxValue"].ToString().Trim())),
                                    Custom_Double = double.Parse(dr["OkumaAlaniVarsayilanDeger"].ToString().Trim()),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Custom_OkuGizle = true,
                                    Margin = new Thickness(5)
                                };
                                // Placed with the gauges in the chart panel rather than in the
                                // relay table panel.
                                WrapPanel_GrafikAlani.Children.Add(ucOkuYazRadyal);
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazRadyal, dr["Address"].ToString(), ucOkuYazRadyal));
                                break;
                            }
                            // Checkbox status. Instead of scaling, format and range it gets two
                            // integers, parsed from TrueDeger and FalseDeger.
                            case (int)ParametreNesneTurleri.OkuYazCheckBox:
                            {
                                // int.Parse is used here without Trim. Its default style still
                                // accepts leading and trailing white space, so padded values parse
                                // the same.
                                var ucOkuYazCheckBox = new ucParametreCheckBoxStatus
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_TrueDeger = int.Parse(dr["TrueDeger"].ToString()),
                                    Custom_FalseDeger = int.Parse(dr["FalseDeger"].ToString()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                // Unlike the other cases, the address is trimmed before it goes
                                // into the list entry.
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazCheckBox, dr["Address"].ToString().Trim(), ucOkuYazCheckBox));
                                // Checkbox entries are shown in the table panel but are neither
                                // polled nor written by the Write button.
                                WrapPanel_TabloAlani.Children.Add(ucOkuYazCheckBox);
                                break;
                            }
                        }
                    }
                }
            }

            // Input group. It does the same per-row work as the relay loop, but its table controls
            // go to the second table panel; its charts still go to the shared chart panel.
            foreach (var ss in input)
            {
                foreach (DataRow dr in q.Rows)
                {
                    // The same parse rules apply here: a non-numeric type is tolerated, but a bad
                    // rowid or spacing in any row throws.
                    int.TryParse(dr["ParametreTuruNesnesi"].ToString().Trim(), out var pTuru);
                    int rowId = int.Parse(dr["rowid"].ToString().Trim());
                    int bosluk = int.Parse(dr["CikislarEkraniBoslukMiktari"].ToString().Trim());
                    if (bosluk == 0) { bosluk = 1; }

                    // With a spacing of 2, for example, the margin is 5 + 10 = 15.
                    int margin = 5 + (bosluk * 5);
                    // Each input index is matched in turn, so input controls follow the order P09,
                    // P97, P49.
                    if (dr["ParametreIndex"].ToString().Trim() == ss)
                    {
                        switch (pTuru)
                        {
                            case (int)ParametreNesneTurleri.OkuDecimal:
                            {
                                var ucOkuDecimal = new ucParametreOkuDecimal
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(dr["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(dr["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuDecimal, dr["Address"].ToString(), ucOkuDecimal));
                                // Input-group table controls are placed in the second table panel.
                                WrapPanel_TabloAlani2.Children.Add(ucOkuDecimal);
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazDecimal:
                            {
                                var ucOkuYazDecimal = new ucParametreOkuYazDecimal
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(dr["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(dr["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazDecimal, dr["Address"].ToString(), ucOkuYazDecimal));
                                // Same placement as the read-only decimal of this group, the
                                // second table panel.
                                WrapPanel_TabloAlani2.Children.Add(ucOkuYazDecimal);
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuListe:
                            {
                                var ucOkuListe = new ucParametreOkuListe
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Liste = dr["Liste"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuListe, dr["Address"].ToString(), ucOkuListe));
                                // Input-group read-only lists also go into the second table panel.
                                WrapPanel_TabloAlani2.Children.Add(ucOkuListe);
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazListe:
                            {
                                var ucOkuYazListe = new ucParametreOkuYazListe
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Liste = dr["Liste"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazListe, dr["Address"].ToString(), ucOkuYazListe));
                                // Input-group read/write lists also go into the second table
                                // panel.
                                WrapPanel_TabloAlani2.Children.Add(ucOkuYazListe);
                                break;
                            }
                            case (int)ParametreNesneTurleri.YarimRadyalGrafik:
                            {
                                var ucYarimRadyal = new ucParametreYarimRadyalOlcerOku
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(dr["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(dr["MaxValue"].ToString().Trim())),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Margin = new Thickness(5)
                                };
                                // Input-group gauges join the relay-group charts in the shared
                                // chart panel, after them.
                                WrapPanel_GrafikAlani.Children.Add(ucYarimRadyal);
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.YarimRadyalGrafik, dr["Address"].ToString(), ucYarimRadyal));
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazRadyal:
                            {
                                var ucOkuYazRadyal = new ucParametreSpeedLevel
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(dr["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(dr["MaxValue"].ToString().Trim())),
                                    Custom_Double = double.Parse(dr["OkumaAlaniVarsayilanDeger"].ToString().Trim()),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Custom_OkuGizle = true,
                                    Margin = new Thickness(5)
                                };
                                // Radial controls of this group also land in the shared chart
                                // panel.
                                WrapPanel_GrafikAlani.Children.Add(ucOkuYazRadyal);
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazRadyal, dr["Address"].ToString(), ucOkuYazRadyal));
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazCheckBox:
                            {
                                var ucOkuYazCheckBox = new ucParametreCheckBoxStatus
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_TrueDeger = int.Parse(dr["TrueDeger"].ToString()),
                                    Custom_FalseDeger = int.Parse(dr["FalseDeger"].ToString()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazCheckBox, dr["Address"].ToString().Trim(), ucOkuYazCheckBox));
                                // Input-group checkboxes go into the second table panel, like the
                                // rest of this group's table controls.
                                WrapPanel_TabloAlani2.Children.Add(ucOkuYazCheckBox);
                                break;
                            }
                        }
                    }
                }
            }

            // Contactor group, with indices P76, P77 and P80 in that order. Its table controls
            // fill the third table panel.
            foreach (var ss in contactor)
            {
                foreach (DataRow dr in q.Rows)
                {
                    // As in the earlier groups, only the type tolerates bad text; the other two
                    // parses throw on it.
                    int.TryParse(dr["ParametreTuruNesnesi"].ToString().Trim(), out var pTuru);
                    int rowId = int.Parse(dr["rowid"].ToString().Trim());
                    int bosluk = int.Parse(dr["CikislarEkraniBoslukMiktari"].ToString().Trim());
                    if (bosluk == 0) { bosluk = 1; }

                    int margin = 5 + (bosluk * 5);
                    // Only rows whose trimmed index equals the current contactor index get a
                    // control.
                    if (dr["ParametreIndex"].ToString().Trim() == ss)
                    {
                        switch (pTuru)
                        {
                            case (int)ParametreNesneTurleri.OkuDecimal:
                            {
                                var ucOkuDecimal = new ucParametreOkuDecimal
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(dr["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(dr["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuDecimal, dr["Address"].ToString(), ucOkuDecimal));
                                // Contactor table controls go into the third table panel.
                                WrapPanel_TabloAlani3.Children.Add(ucOkuDecimal);
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazDecimal:
                            {
                                var ucOkuYazDecimal = new ucParametreOkuYazDecimal
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(dr["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(dr["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazDecimal, dr["Address"].ToString(), ucOkuYazDecimal));
                                // Also placed in the third table panel.
                                WrapPanel_TabloAlani3.Children.Add(ucOkuYazDecimal);
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuListe:
                            {
                                var ucOkuListe = new ucParametreOkuListe
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Liste = dr["Liste"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuListe, dr["Address"].ToString(), ucOkuListe));
                                // Contactor read-only lists go into the third table panel.
                                WrapPanel_TabloAlani3.Children.Add(ucOkuListe);
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazListe:
                            {
                                var ucOkuYazListe = new ucParametreOkuYazListe
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Liste = dr["Liste"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazListe, dr["Address"].ToString(), ucOkuYazListe));
                                // Contactor read/write lists go into the third table panel.
                                WrapPanel_TabloAlani3.Children.Add(ucOkuYazListe);
                                break;
                            }
                            case (int)ParametreNesneTurleri.YarimRadyalGrafik:
                            {
                                var ucYarimRadyal = new ucParametreYarimRadyalOlcerOku
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(dr["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(dr["MaxValue"].ToString().Trim())),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Margin = new Thickness(5)
                                };
                                // Contactor-group gauges follow the relay and input charts in the
                                // shared chart panel.
                                WrapPanel_GrafikAlani.Children.Add(ucYarimRadyal);
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.YarimRadyalGrafik, dr["Address"].ToString(), ucYarimRadyal));
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazRadyal:
                            {
                                var ucOkuYazRadyal = new ucParametreSpeedLevel
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(dr["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(dr["MaxValue"].ToString().Trim())),
                                    Custom_Double = double.Parse(dr["OkumaAlaniVarsayilanDeger"].ToString().Trim()),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Custom_OkuGizle = true,
                                    Margin = new Thickness(5)
                                };
                                // Contactor radial controls also go to the shared chart panel.
                                WrapPanel_GrafikAlani.Children.Add(ucOkuYazRadyal);
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazRadyal, dr["Address"].ToString(), ucOkuYazRadyal));
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazCheckBox:
                            {
                                var ucOkuYazCheckBox = new ucParametreCheckBoxStatus
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_TrueDeger = int.Parse(dr["TrueDeger"].ToString()),
                                    Custom_FalseDeger = int.Parse(dr["FalseDeger"].ToString()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazCheckBox, dr["Address"].ToString().Trim(), ucOkuYazCheckBox));
                                // Contactor checkboxes go into the third table panel.
                                WrapPanel_TabloAlani3.Children.Add(ucOkuYazCheckBox);
                                break;
                            }
                        }
                    }
                }
            }

            // The last group has a single index, P100. Its table controls go to the fourth panel.
            foreach (var ss in tek)
            {
                foreach (DataRow dr in q.Rows)
                {
                    int.TryParse(dr["ParametreTuruNesnesi"].ToString().Trim(), out var pTuru);
                    int rowId = int.Parse(dr["rowid"].ToString().Trim());
                    int bosluk = int.Parse(dr["CikislarEkraniBoslukMiktari"].ToString().Trim());
                    if (bosluk == 0) { bosluk = 1; }

                    int margin = 5 + (bosluk * 5);
                    // A row with index P100 is the only one that can match in this loop.
                    if (dr["ParametreIndex"].ToString().Trim() == ss)
                    {
                        switch (pTuru)
                        {
                            case (int)ParametreNesneTurleri.OkuDecimal:
                            {
                                var ucOkuDecimal = new ucParametreOkuDecimal
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(dr["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(dr["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuDecimal, dr["Address"].ToString(), ucOkuDecimal));
                                // Placed in the fourth table panel.
                                WrapPanel_TabloAlani4.Children.Add(ucOkuDecimal);
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazDecimal:
                            {
                                var ucOkuYazDecimal = new ucParametreOkuYazDecimal
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MaxValue = decimal.Parse(dr["MaxValue"].ToString().Trim()),
                                    Custom_MinValue = decimal.Parse(dr["MinValue"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazDecimal, dr["Address"].ToString(), ucOkuYazDecimal));
                                // Placed in the fourth table panel.
                                WrapPanel_TabloAlani4.Children.Add(ucOkuYazDecimal);
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuListe:
                            {
                                var ucOkuListe = new ucParametreOkuListe
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Liste = dr["Liste"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuListe, dr["Address"].ToString(), ucOkuListe));
                                // Placed in the fourth table panel.
                                WrapPanel_TabloAlani4.Children.Add(ucOkuListe);
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazListe:
                            {
                                var ucOkuYazListe = new ucParametreOkuYazListe
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Liste = dr["Liste"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = decimal.Parse(dr["Scaling"].ToString().Trim()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazListe, dr["Address"].ToString(), ucOkuYazListe));
                                // Placed in the fourth table panel.
                                WrapPanel_TabloAlani4.Children.Add(ucOkuYazListe);
                                break;
                            }
                            case (int)ParametreNesneTurleri.YarimRadyalGrafik:
                            {
                                var ucYarimRadyal = new ucParametreYarimRadyalOlcerOku
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(dr["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(dr["MaxValue"].ToString().Trim())),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Margin = new Thickness(5)
                                };
                                // Charts from this last group end up at the end of the shared
                                // chart panel.
                                WrapPanel_GrafikAlani.Children.Add(ucYarimRadyal);
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.YarimRadyalGrafik, dr["Address"].ToString(), ucYarimRadyal));
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazRadyal:
                            {
                                var ucOkuYazRadyal = new ucParametreSpeedLevel
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Sembol = dr["Sembol"].ToString().Trim().Replace(Environment.NewLine, "").Replace(';', '\n'),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_Scaling = double.Parse(dr["Scaling"].ToString().Trim()),
                                    Custom_DataFormat = dr["DataFormat"].ToString().Trim(),
                                    Custom_MinValue = Math.Floor(double.Parse(dr["MinValue"].ToString().Trim())),
                                    Custom_MaxValue = Math.Ceiling(double.Parse(dr["MaxValue"].ToString().Trim())),
                                    Custom_Double = double.Parse(dr["OkumaAlaniVarsayilanDeger"].ToString().Trim()),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Custom_OkuGizle = true,
                                    Margin = new Thickness(5)
                                };
                                // Also appended to the shared chart panel.
                                WrapPanel_GrafikAlani.Children.Add(ucOkuYazRadyal);
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazRadyal, dr["Address"].ToString(), ucOkuYazRadyal));
                                break;
                            }
                            case (int)ParametreNesneTurleri.OkuYazCheckBox:
                            {
                                var ucOkuYazCheckBox = new ucParametreCheckBoxStatus
                                {
                                    Name = "Parametre" + rowId,
                                    Tag = rowId,
                                    Custom_Index = dr["ParametreIndex"].ToString().Trim(),
                                    Custom_Aciklama = dr["ParametreAdi"].ToString().Trim(),
                                    Custom_Address = int.Parse(dr["Address"].ToString()),
                                    Custom_ParametreDataType = csGenel.IntToDataType(Convert.ToInt32(dr["ParametreDataType"])),
                                    Custom_TrueDeger = int.Parse(dr["TrueDeger"].ToString()),
                                    Custom_FalseDeger = int.Parse(dr["FalseDeger"].ToString()),
                                    Margin = new Thickness(0, 0, 0, margin),
                                    HorizontalAlignment = HorizontalAlignment.Left
                                };
                                EkranParametreListesi.Add(new EkranParametresi(rowId, ParametreNesneTurleri.OkuYazCheckBox, dr["Address"].ToString().Trim(), ucOkuYazCheckBox));
                                // Placed in the fourth table panel.
                                WrapPanel_TabloAlani4.Children.Add(ucOkuYazCheckBox);
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The current polling thread. It is replaced on each start, and work1 compares the running
        /// thread with this field to decide whether it is still the live loop.
        /// </summary>
        private Thread SeriOku;

        /// <summary>
        /// Filled only by the constructor, in group order and then row order, and never cleared
        /// afterwards.
        /// </summary>
        private readonly List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>();

        /// <summary>
        /// Polling state shared between the UI thread and the polling thread. It is Calisiyor while
        /// polling should go on and Calismiyor otherwise, and it starts as stopped.
        /// </summary>
        private SeriPortOkumaDurumu SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;

        /// <summary>
        /// Parameter indices for each group, in display order. Each one is compared exactly with
        /// the trimmed ParametreIndex of a row.
        /// </summary>
        private string[] relay = { "P48", "P66", "P65", "P84" };
        private string[] input = { "P09", "P97", "P49" };
        private string[] contactor = { "P76", "P77", "P80" };
        private string[] tek = { "P100" };

        /// <summary>
        /// Sets each entry's visibility from the current driver's selection table. It shows the
        /// Write button only if a visible parameter has type 1 or 3 in T_Parametre, then starts a
        /// full read pass without waiting for it.
        /// </summary>
        public void EkraniGuncelle()
        {
            // A comma-prefixed list of the visible IDs, for example ",12,15" after two visible
            // entries.
            string paramIDs = "";
            for (var i = 0; i < EkranParametreListesi.Count; i++)
            {
                // Gauge entries are left out here. Their visibility is never changed, and their
                // IDs never count toward the Write button.
                if (EkranParametreListesi[i].ParametreNesneTuru != ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    int ID = EkranParametreListesi[i].ID;
                    // IDs of zero or below are skipped, so their controls keep whatever visibility
                    // they already had.
                    if (ID > 0)
                    {
                        // One query runs per entry. A missing row gives null, which becomes 0
                        // through the ?? operator, and a null Secim becomes 0 through IFNULL, so
                        // both count as not selected.
                        object secim = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = " + csGenel.SurucuId + " AND [ParametreId] = " + ID, "Secim") ?? 0;
                        // Only a value whose text is exactly "1" counts as selected.
                        bool secimBool = secim.ToString() == "1";
                        // The stored object is cast to UserControl, so every control class the
                        // constructor creates has to derive from it.
                        var userControl = (UserControl)EkranParametreListesi[i].Nesne;
                        if (secimBool)
                        {
                            userControl.Visibility = Visibility.Visible;
                            paramIDs += "," + ID;
                        }
                        else
                        {
                            // Collapsed rather than Hidden, so the control takes no room in its
                            // WrapPanel and the following controls move up into the gap.
                            userControl.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            // When nothing is selected, the Write button is hidden.
            if (paramIDs.Length > 0)
            {
                // Substring drops the leading comma, turning ",12,15" into "12,15" for the IN
                // list. The count is based on the type column stored in T_Parametre, not on the
                // control types held in the list.
                object rowIdC = DB.GetValue("SELECT COUNT([rowid]) AS SONUC from [T_Parametre] where ([ParametreTuruNesnesi] = 1 OR [ParametreTuruNesnesi] = 3) AND [rowid] IN (" + paramIDs.Substring(1, paramIDs.Length - 1) + ")", "SONUC") ?? 0;
                // A single visible parameter with either of those two type values is enough to
                // show the button.
                if (int.Parse(rowIdC.ToString()) > 0)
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
            // The returned task is not awaited, so EkraniGuncelle returns at the pass's first
            // await and the reads continue afterwards. The pass also reads hidden entries, because
            // DegerleriOku does not check visibility.
            DegerleriOku(false, true);
        }

        /// <summary>
        /// Runs on every Loaded event, so each time the control is loaded again, the visibility,
        /// the Write button and a full read are refreshed.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            EkraniGuncelle();
        }

        /// <summary>
        /// Exposes the polling state to code outside this control.
        /// </summary>
        public SeriPortOkumaDurumu SurekliOkuCalisiyorMu()
        {
            return SeriOkuDurumu;
        }

        /// <summary>
        /// True only while polling is switched on.
        /// </summary>
        private bool SurekliOkuKontrol()
        {
            return SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor;
        }

        /// <summary>
        /// Makes one pass over every entry in list order. Read-only types are read when either flag
        /// is true; read/write types only when toggleSW is false and readAllStatus is true. A
        /// polling pass (true, false) therefore refreshes only OkuDecimal, OkuListe and gauge
        /// entries, while (false, true) reads them all.
        /// </summary>
        private async Task DegerleriOku(bool toggleSW, bool readAllStatus)
        {
            foreach (EkranParametresi ep in EkranParametreListesi)
            {
                // Starts true for each entry, so skipped entries do not count as failed reads in the
                // check below.
                bool readSuccess = true;
                // Each entry's stored object is cast to the control class that matches its list
                // type. An entry with a type that has no case here is passed over with readSuccess
                // still true.
                switch (ep.ParametreNesneTuru)
                {
                    // Read-only decimal values are read both by polling passes and by full reads.
                    case ParametreNesneTurleri.OkuDecimal:
                        if (toggleSW || readAllStatus)
                        {
                            readSuccess = await ((ucParametreOkuDecimal)ep.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;

                    // Read/write entries are skipped during polling, so a polling pass never
                    // replaces the values these controls show.
                    case ParametreNesneTurleri.OkuYazDecimal:
                        if (!toggleSW && readAllStatus)
                        {
                            readSuccess = await ((ucParametreOkuYazDecimal)ep.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;

                    // Read-only lists follow the same rule as read-only decimals.
                    case ParametreNesneTurleri.OkuListe:
                        if (toggleSW || readAllStatus)
                        {
                            readSuccess = await ((ucParametreOkuListe)ep.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;

                    case ParametreNesneTurleri.OkuYazListe:
                        if (!toggleSW && readAllStatus)
                        {
                            readSuccess = await ((ucParametreOkuYazListe)ep.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;

                    // Gauges are read in both modes, and so are refreshed on every polling pass.
                    case ParametreNesneTurleri.YarimRadyalGrafik:
                        if (toggleSW || readAllStatus)
                        {
                            readSuccess = await ((ucParametreYarimRadyalOlcerOku)ep.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;

                    // Radial read/write controls are read only in a full read.
                    case ParametreNesneTurleri.OkuYazRadyal:
                        if (!toggleSW && readAllStatus)
                        {
                            readSuccess = await ((ucParametreSpeedLevel)ep.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;

                    // Checkbox states are read only in a full read, never while polling.
                    case ParametreNesneTurleri.OkuYazCheckBox:
                        if (!toggleSW && readAllStatus)
                        {
                            readSuccess = await ((ucParametreCheckBoxStatus)ep.Nesne).Custom_CihazDegeriOkuAsync();
                        }
                        break;
                }
                // If an entry is not read successfully while polling runs, the toggle is called,
                // which switches polling off.
                if (!readSuccess && SurekliOkuCalisiyorMu() == SeriPortOkumaDurumu.Calisiyor)
                {
                    // With polling on, this call only sets the flag to Calismiyor, and the rest of
                    // this pass still runs. The state check above keeps a second failure in the
                    // same pass from calling the toggle again, which would start polling anew.
                    Btn_DegerleriSurekliOku_Click();
                }

                // Waits the configured interval after every entry, read or skipped, without
                // blocking the calling thread. A full pass therefore takes at least the entry
                // count times this interval.
                await Task.Delay(csGenel.GenelDegerOkuAraligiSleepSuresi);
            }
        }

        /// <summary>
        /// Body of the polling thread. It runs polling passes, each followed by a sleep, until it
        /// is stopped or replaced.
        /// </summary>
        private void work1()
        {
            while (true)
            {
                // Checked only between passes, so a stop takes effect after the current pass and
                // its sleep finish. The second test ends a thread that a newer start has replaced.
                if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor || SeriOku != Thread.CurrentThread)
                {
                    return;
                }
                // Wait() blocks this worker thread, not the UI thread, until the pass completes,
                // so passes never overlap within one polling thread.
                DegerleriOku(true, false).Wait();
                // A pause between passes, added to the per-entry delay inside each pass.
                Thread.Sleep(csGenel.GenelDegerOkuSleepSuresi);
            }
        }

        /// <summary>
        /// Manual full read of all entries. The task is not awaited, so the handler returns at the
        /// first await. Nothing here checks the polling state, so it can run alongside a polling
        /// pass.
        /// </summary>
        private void Btn_DegerleriOku_Click(object sender, RoutedEventArgs e)
        {
            DegerleriOku(false, true);
        }

        /// <summary>
        /// Toggles polling. It is called by its button and by DegerleriOku when a read fails during
        /// polling, which is why it takes no arguments.
        /// </summary>
        public void Btn_DegerleriSurekliOku_Click()
        {
            if (SeriOkuDurumu == SeriPortOkumaDurumu.Calismiyor)
            {
                // The flag is set before the thread starts, so work1's first check sees Calisiyor.
                // A loop that has not yet seen an earlier stop ends at its next check, as it is no
                // longer SeriOku, and the new thread waits for it first.
                SeriOkuDurumu = SeriPortOkumaDurumu.Calisiyor;
                // The previous thread is captured in a local because SeriOku is overwritten on the
                // next line. Joining through the field would make the new thread wait on itself.
                Thread onceki = SeriOku;
                SeriOku = new Thread(() => { onceki?.Join(); work1(); })
                {
                    // The thread priority comes from a shared setting in csGenel.
                    Priority = csGenel.GenelDegerOkuThreadPriority
                };
                // The loop starts on a dedicated thread, so its blocking Wait and Sleep calls keep
                // the UI free.
                SeriOku.Start();
            }
            else
            {
                // Stopping only clears the flag. The thread ends by itself at its next check, and
                // nothing joins it here.
                SeriOkuDurumu = SeriPortOkumaDurumu.Calismiyor;
            }
        }

        /// <summary>
        /// Writes read/write decimal and list values in list order. Hidden controls are skipped.
        /// </summary>
        private async void Btn_DegerleriYaz_Click(object sender, RoutedEventArgs e)
        {
            // Walks the entries in the order the constructor built them, so values go to the
            // device group by group: relay, input, contactor, then P100.
            foreach (EkranParametresi ep in EkranParametreListesi)
            {
                // A parameter hidden for this driver is not written.
                if (((UserControl)ep.Nesne).Visibility != Visibility.Visible)
                {
                    continue;
                }
                // Only the read/write decimal and list types are written. Read/write radial and
                // checkbox entries are passed over here.
                switch (ep.ParametreNesneTuru)
                {
                    case ParametreNesneTurleri.OkuYazDecimal:
                        // A failed write ends the whole handler at once. Entries after it are not
                        // written, and no delay follows.
                        if (!await ((ucParametreOkuYazDecimal)ep.Nesne).Custom_CihazaDegeriYazAsync()) { return; }
                        break;

                    case ParametreNesneTurleri.OkuYazListe:
                        // The list case follows the same rule: the first failed write stops the
                        // run.
                        if (!await ((ucParametreOkuYazListe)ep.Nesne).Custom_CihazaDegeriYazAsync()) { return; }
                        break;
                }
                // The delay follows every visible entry, whether written or not, while hidden
                // entries skip it through the continue above. With five visible entries of which
                // two are writable, for example, a full run waits five intervals.
                await Task.Delay(csGenel.GenelDegerYazmaAraligiSleepSuresi);
            }
        }

    }
}
