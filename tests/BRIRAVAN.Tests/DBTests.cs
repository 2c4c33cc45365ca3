/*
 * Integration tests that point DB at a fresh temporary folder for each test, so the first query in
 * every test builds the database from BRIRAVAN.sql and no test sees another's changes. BaglantiAc
 * reads that script from AppContext.BaseDirectory, so it must be in the test output folder. Two
 * helpers copy the settings read and write statements; each test runs a query shaped like a page's
 * and checks that the values parse and that the seeded data holds what the pages need, such as
 * driver 512's parameter selections.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using BRIRAVAN;
using Xunit;

namespace BRIRAVAN.Tests
{
    /// <summary>
    /// DB on a database made from src/BRIRAVAN.sql, queried the way the program's own code queries it.
    /// DB's file path is static, so every test lives in this one class and gets its own file.
    /// </summary>
    public class DBTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form (no hyphens) makes each folder unique, and xUnit creates a new
        /// instance for every test, so each test starts without a database file.
        /// </summary>
        private readonly string klasor = Path.Combine(Path.GetTempPath(), "briravan-" + Guid.NewGuid().ToString("N"));

        public DBTests()
        {
            Directory.CreateDirectory(klasor);
            // The static path is changed for all DB callers; tests in one xUnit class do not run
            // in parallel by default, so they never swap each other's path mid-test.
            DB.DosyaYolu = Path.Combine(klasor, "BRIRAVAN.db");
        }

        public void Dispose()
        {
            // Clears System.Data.SQLite's connection pools before the recursive delete, so no
            // pooled connection keeps the file in use.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(klasor, true);
        }

        // csGenel.AyarlariYukle
        private static object AyarlariYukle(string kolon)
        {
            // Reads one column of settings row 1; if that row is absent GetValue gives null, which
            // Convert.ToInt32 turns into 0 but ToString would throw on.
            return DB.GetValue("SELECT [" + kolon + "] FROM [T_Ayarlar] WHERE [rowid] = 1", kolon);
        }

        // csGenel.AyarlariKaydet, string and bool branches
        private static void AyarlariKaydet(string kolon, object deger)
        {
            // The parameter is named after the column, so the @ name in the SQL and the Parameters
            // key match.
            SQLiteCommand komut = new SQLiteCommand("UPDATE [T_Ayarlar] SET [" + kolon + "] = @" + kolon + " WHERE [rowid] = 1");
            if (deger is string)
            {
                komut.Parameters.Add(kolon, DbType.String);
                komut.Parameters[kolon].Value = deger;
            }
            else
            {
                komut.Parameters.Add(kolon, DbType.Int32);
                // Non-strings go through bool.Parse of their text, so only booleans work: true
                // saves 1, false saves 0, and an int such as 1 throws FormatException.
                komut.Parameters[kolon].Value = (bool.Parse(deger.ToString()) == true ? 1 : 0);
            }
            DB.ExecuteNonQuery(komut);
        }

        [Fact]
        public void Settings_are_read_from_a_database_made_on_first_use()
        {
            // The new path has no file yet; the first GetValue below creates it.
            Assert.False(File.Exists(DB.DosyaYolu));

            // wAnaSayfa and wMotorTanima parse these with Convert.ToInt32 / int.Parse(ToString()).
            Assert.Equal(512, Convert.ToInt32(AyarlariYukle("AktifSurucu")));
            // A NULL column reads as an empty string through ToString, which int.Parse rejects, so
            // these asserts also prove the seeded values are not NULL.
            Assert.Equal(40045, int.Parse(AyarlariYukle("HallTanimaAdresi").ToString()));
            Assert.Equal(1453, int.Parse(AyarlariYukle("FabrikaAyarlariDeger").ToString()));
            Assert.True(File.Exists(DB.DosyaYolu));
        }

        [Fact]
        public void The_about_page_finds_its_version_and_no_picture()
        {
            // ucHakkimizda
            DataTable dt = DB.GetDataTable("SELECT [HakkimizdaResim], [Versiyon], [VersiyonTarih] FROM [T_Ayarlar] WHERE [rowid] = 1");

            Assert.True(dt.Rows[0].IsNull("HakkimizdaResim"));
            // A NULL Versiyon would read as an empty string here and fail.
            Assert.False(string.IsNullOrEmpty(dt.Rows[0]["Versiyon"].ToString()));
        }

        [Fact]
        public void GetValue_gives_null_when_no_row_matches()
        {
            // With no matching row GetValue returns null before IFNULL can matter; IFNULL covers
            // only an existing row whose Secim is NULL.
            Assert.Null(DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = 999 AND [ParametreId] = 1", "Secim"));
        }

        [Fact]
        public void A_connectionless_settings_update_is_saved_and_read_back()
        {
            AyarlariKaydet("ComPort", "COM7");
            // A bool takes the Int32 branch and is stored as 0.
            AyarlariKaydet("SanalComPort", false);

            Assert.Equal("COM7", AyarlariYukle("ComPort").ToString());
            Assert.Equal(0, Convert.ToInt32(AyarlariYukle("SanalComPort")));
        }

        [Fact]
        public void One_command_reused_for_every_row_saves_each_row()
        {
            // wKanallar.BtnTamam_OnClick
            SQLiteCommand command = new SQLiteCommand(@"UPDATE [T_Parametre] SET [ScopeSecim] = @ScopeSecim ,[ScopeRenk] = @ScopeRenk ,[GrafikNo] = @GrafikNo ,[ScaleLength] = @ScaleLength  WHERE [rowid] = @rowid");
            // The source-column arguments matter only to a data adapter; here each value is set by
            // hand before every execution.
            command.Parameters.Add("rowid", DbType.Int32, 4, "rowid");
            command.Parameters.Add("ScopeSecim", DbType.Int32, 4, "ScopeSecim");
            command.Parameters.Add("ScopeRenk", DbType.String, 10, "ScopeRenk");
            command.Parameters.Add("GrafikNo", DbType.Int32, 4, "GrafikNo");
            command.Parameters.Add("ScaleLength", DbType.Int32, 7, "ScaleLength");
            for (int rowid = 1; rowid <= 2; rowid++)
            {
                command.Parameters["rowid"].Value = rowid;
                // ScopeSecim is declared Int32 but given true; the check below expects it back as
                // 1.
                command.Parameters["ScopeSecim"].Value = true;
                command.Parameters["ScopeRenk"].Value = "#FF00FF0" + rowid;
                command.Parameters["GrafikNo"].Value = rowid;
                command.Parameters["ScaleLength"].Value = rowid + 2;
                // DB.ExecuteNonQuery attaches a fresh connection and detaches it afterwards, so
                // the one command object runs once per row, twice here.
                DB.ExecuteNonQuery(command);
            }
            // Disposed only after the loop, because DB.ExecuteNonQuery leaves the command usable.
            command.Dispose();

            // Reads back through the V_Parametre view, so the view must expose rowid and these
            // T_Parametre columns.
            DataTable dt = DB.GetDataTable("SELECT [rowid], [ScopeSecim], [ScopeRenk], [GrafikNo], [ScaleLength] FROM [V_Parametre] WHERE [rowid] IN (1, 2) ORDER BY [rowid]");
            for (int i = 0; i < 2; i++)
            {
                // Values pass through ToString and int.Parse, so an integer or its text form both
                // pass.
                Assert.Equal(1, int.Parse(dt.Rows[i]["ScopeSecim"].ToString()));
                Assert.Equal("#FF00FF0" + (i + 1), dt.Rows[i]["ScopeRenk"].ToString());
                Assert.Equal(i + 1, int.Parse(dt.Rows[i]["GrafikNo"].ToString()));
                Assert.Equal(i + 3, int.Parse(dt.Rows[i]["ScaleLength"].ToString()));
            }
        }

        [Theory]
        [InlineData("Dijital")]
        [InlineData("Cikislar")]
        [InlineData("Motor")]
        [InlineData("Advanced")]
        [InlineData("Diagnostic")]
        [InlineData("ModBus")]
        [InlineData("CanBus")]
        [InlineData("PID")]
        [InlineData("Batarya")]
        public void Every_page_gets_parameters_that_it_can_build_and_show(string sayfa)
        {
            // The columns the pages select, and the parsing their constructors do.
            DataTable dt = DB.GetDataTable("SELECT [rowid], [ParametreIndex], [ParametreTuruNesnesi], [ParametreAdi], [Sembol], [DataFormat], [MinValue], [MaxValue], [Address], [ParametreDataType], [Scaling], [" + sayfa + "EkraniBoslukMiktari], [Liste], [RowCount], [TrueDeger], [FalseDeger], [OkumaAlaniVarsayilanDeger] FROM [V_Parametre] WHERE [" + sayfa + "Ekrani] = 1 AND [ParametreGizle] = 0 ORDER BY [ParametreIndex] ASC");
            // Each listed page must have at least one visible parameter in the seed data.
            Assert.NotEmpty(dt.Rows);
            foreach (DataRow row in dt.Rows)
            {
                // These parse calls have no asserts: any one throwing on a row fails that page's
                // case, with Trim used where page code trims.
                int id = int.Parse(row["rowid"].ToString().Trim());
                int.Parse(row[sayfa + "EkraniBoslukMiktari"].ToString().Trim());
                int.Parse(row["Address"].ToString());
                Convert.ToInt32(row["ParametreDataType"]);
                decimal.Parse(row["Scaling"].ToString().Trim());
                double.Parse(row["MinValue"].ToString().Trim());
                decimal.Parse(row["MaxValue"].ToString().Trim());
                int.Parse(row["TrueDeger"].ToString());
                int.Parse(row["FalseDeger"].ToString());
                double.Parse(row["OkumaAlaniVarsayilanDeger"].ToString().Trim());

                // EkraniGuncelle shows a parameter only when the lookup gives exactly "1".
                object secim = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = 512 AND [ParametreId] = " + id, "Secim");
                // 512 is the seeded active driver; each parameter a page lists must be selected
                // for it, and a missing pairing row would make secim null and throw here.
                Assert.Equal("1", secim.ToString());
            }
        }

        [Fact]
        public void A_null_selection_reads_as_zero_and_hides_the_parameter()
        {
            // The command comes without a connection and DB supplies one.
            DB.ExecuteNonQuery(new SQLiteCommand("UPDATE [T_CihazParametreEslesme] SET [Secim] = NULL WHERE [ParametreId] = 1"));

            // IFNULL turns the NULL into 0, read back as "0", which is not "1", so the page would
            // hide the parameter.
            Assert.Equal("0", DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = 512 AND [ParametreId] = 1", "Secim").ToString());
        }

        [Fact]
        public void The_scope_channel_list_joins_the_driver_selection_on_the_view_rowid()
        {
            // wKanallar's query
            DataTable dt = DB.GetDataTable(@"SELECT [rowid], [ParametreIndex], [ParametreAdi], [Sembol], [ScopeSecim], [ScopeRenk], [GrafikNo], [ScaleLength]
 FROM [V_Parametre] LEFT JOIN (SELECT [ParametreId], [Secim] FROM [T_CihazParametreEslesme] WHERE CihazId = 512) [Cihaz]
       ON [Cihaz].[ParametreId] = [V_Parametre].[rowid]
  WHERE [ScopeEkrani] = 1 AND [ParametreGizle] = 0 AND [Cihaz].[Secim] = 1 ORDER BY [ParametreIndex] ASC");

            Assert.NotEmpty(dt.Rows);
            // Every scope parameter must join to a driver-512 row with Secim = 1: the row count
            // must equal all T_Parametre rows with ScopeEkrani = 1, counted without the
            // ParametreGizle filter.
            Assert.Equal(DB.GetValue("SELECT COUNT(*) AS N FROM [T_Parametre] WHERE [ScopeEkrani] = 1", "N").ToString(), dt.Rows.Count.ToString());
            foreach (DataRow row in dt.Rows)
            {
                // The unqualified rowid comes from V_Parametre, since the joined subquery selects
                // only ParametreId and Secim.
                Assert.True(int.Parse(row["rowid"].ToString()) > 0);
            }
        }

        [Fact]
        public void Hall_states_are_indexed_by_their_value_and_the_finishing_one_reads_true()
        {
            // wMotorTanimaBekleme takes Rows[status] and bool.TryParse of IslemTamamlandi.
            DataTable dt = DB.GetDataTable("SELECT [Deger], CASE 2 WHEN 1 THEN [Adi_Tr] WHEN 2 THEN [Adi_En_US] END AS Adi, IslemTamamlandi FROM [T_EsnekListe] WHERE [TipId] = 1 ORDER BY Deger ASC");

            // CASE 2 picks Adi_En_US, the name used when Dil is "2".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Deger must run 0, 1, 2, … without gaps, because the caller indexes Rows by the
                // status value; a gap would shift every later state.
                Assert.Equal(i, Convert.ToInt32(dt.Rows[i]["Deger"]));
                Assert.False(string.IsNullOrEmpty(dt.Rows[i]["Adi"].ToString()));
            }
            // Only the first state reads False and the last reads True, so the highest Deger is
            // the finishing one.
            Assert.Equal("False", dt.Rows[0]["IslemTamamlandi"].ToString());
            Assert.Equal("True", dt.Rows[dt.Rows.Count - 1]["IslemTamamlandi"].ToString());
        }
    }
}
