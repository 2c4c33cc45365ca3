using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace BRIRAVAN
{
    /// <summary>
    /// Parametre tanımlarının ve ayarların tutulduğu SQLite veritabanına erişim. Dosya yoksa
    /// programın yanındaki BRIRAVAN.sql ile oluşturulur.
    /// </summary>
    public static class DB
    {
        #region Ayarlar
        /// <summary>
        /// Veritabanı dosyasının yolu; varsayılan olarak programın yanındaki BRIRAVAN.db.
        /// </summary>
        public static string DosyaYolu = Path.Combine(AppContext.BaseDirectory, "BRIRAVAN.db");
        #endregion

        #region Baglanti
        private static SQLiteConnection BaglantiAc()
        {
            bool yeniDosya = !File.Exists(DosyaYolu);
            SQLiteConnection baglanti = new SQLiteConnection("Data Source=" + DosyaYolu);
            baglanti.Open();
            if (yeniDosya)
            {
                using (SQLiteCommand komut = new SQLiteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BRIRAVAN.sql")), baglanti))
                {
                    komut.ExecuteNonQuery();
                }
            }
            return baglanti;
        }
        #endregion

        #region Sorgular
        /// <summary>
        /// İlk satırın kolon değerini döndürür; satır yoksa null.
        /// </summary>
        public static object GetValue(string sql, string kolon)
        {
            DataTable tablo = GetDataTable(sql);
            return tablo.Rows.Count == 0 ? null : tablo.Rows[0][kolon];
        }

        public static DataTable GetDataTable(string sql)
        {
            using (SQLiteConnection baglanti = BaglantiAc())
            using (SQLiteDataAdapter adaptor = new SQLiteDataAdapter(sql, baglanti))
            {
                DataTable tablo = new DataTable();
                adaptor.Fill(tablo);
                return tablo;
            }
        }

        /// <summary>
        /// Bağlantısız gelen komuta kendi bağlantısını verir; komut kapatılmaz, yeniden kullanılabilir.
        /// </summary>
        public static int ExecuteNonQuery(SQLiteCommand komut)
        {
            using (SQLiteConnection baglanti = BaglantiAc())
            {
                komut.Connection = baglanti;
                int sonuc = komut.ExecuteNonQuery();
                komut.Connection = null;
                return sonuc;
            }
        }
        #endregion
    }
}
