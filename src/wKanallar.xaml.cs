/*
 * Lists the scope-eligible parameters mapped to the current device as one ucKanalParametre row
 * each, lets the user choose which to plot, and saves every row back on confirm. The constructor
 * fills StackPanelParametreGosterilecekAlan and hooks each row's SecimDegisti to one shared
 * handler, which recounts selections, updates LabelSecimAdeti and caps picks at 16 by disabling
 * the unselected rows. BtnTamam_OnClick then walks the same panel children and updates T_Parametre
 * row by row, so the panel must hold only ucKanalParametre controls.
 */
using System;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Input;

namespace BRIRAVAN
{
    public partial class wKanallar : Window
    {
        public wKanallar()
        {
            InitializeComponent();

            // Keeps V_Parametre rows flagged for the scope screen and not hidden, joined to this
            // device's mapping through csGenel.SurucuId; the WHERE test on [Cihaz].[Secim] = 1
            // also drops parameters with no mapping row, so the LEFT JOIN behaves like an inner
            // join.
            var dataTable = DB.GetDataTable(@"SELECT
       [rowid]
      ,[ParametreIndex]
      ,[ParametreAdi]
      ,[Sembol]
      ,[ScopeSecim]
      ,[ScopeRenk]
      ,[GrafikNo]
      ,[ScaleLength]
 FROM [V_Parametre] 
  LEFT JOIN 
       (SELECT 
               [ParametreId],
               [Secim] 
         FROM [T_CihazParametreEslesme] 
         WHERE CihazId = " + csGenel.SurucuId.ToString() + @") [Cihaz] 
       ON [Cihaz].[ParametreId] = [V_Parametre].[rowid]
  WHERE [ScopeEkrani] = 1 AND [ParametreGizle] = 0 AND [Cihaz].[Secim] = 1
  ORDER BY [ParametreIndex] ASC");
            // Counts rows loaded as already selected; the label is written only inside the loop,
            // so when none are selected it keeps its XAML text.
            var aktif = 0;
            foreach (System.Data.DataRow dr in dataTable.Rows)
            {
                // Numeric columns go through ToString and int.Parse, so a NULL or non-numeric
                // rowid, ScopeSecim, GrafikNo or ScaleLength throws here and the window does not
                // open. ScopeSecim becomes a bool: 1 means selected, any other number does not.
                var ucKanalParametre = new ucKanalParametre
                {
                    Height = 35,
                    Custom_RowID = int.Parse(dr["rowid"].ToString()),
                    Custom_Index = dr["ParametreIndex"].ToString(),
                    Custom_Secim = int.Parse(dr["ScopeSecim"].ToString()) == 1,
                    Custom_Aciklama = dr["ParametreAdi"].ToString(),
                    Custom_Sembol = dr["Sembol"].ToString(),
                    Custom_Renk = dr["ScopeRenk"].ToString(),
                    Custom_GrafikNo = int.Parse(dr["GrafikNo"].ToString()),
                    Custom_ScaleLength = int.Parse(dr["ScaleLength"].ToString()),
                };
                ucKanalParametre.SecimDegisti += UcKanalParametreEkle_SecimDegisti;
                StackPanelParametreGosterilecekAlan.Children.Add(ucKanalParametre);

                if (ucKanalParametre.Custom_Secim == true)
                {
                    aktif += 1;
                    LabelSecimAdeti.Content = "16/" + aktif.ToString();
                }
            }
        }

        /// <summary>
        /// Rebuilds the selection state from scratch on every change: each row is re-enabled,
        /// selected rows are counted, and at 16 or more every unselected row is disabled. Example:
        /// with 16 ticked the others lock; unticking one gives 15, so all rows unlock again. The
        /// constructor does not run this, so the lock first applies after the first change.
        /// </summary>
        private void UcKanalParametreEkle_SecimDegisti(object sender, EventArgs e)
        {
            int aktif = 0;
            for (int i = 0; i < StackPanelParametreGosterilecekAlan.Children.Count; i++)
            {
                var ucKanalParametre = StackPanelParametreGosterilecekAlan.Children[i] as ucKanalParametre;
                ucKanalParametre.Custom_SecimIsEnabled = true;
                if (ucKanalParametre.Custom_Secim == true)
                {
                    aktif += 1;
                }
            }
            LabelSecimAdeti.Content = "16/" + aktif.ToString();

            if (aktif >= 16)
            {
                for (int i = 0; i < StackPanelParametreGosterilecekAlan.Children.Count; i++)
                {
                    var ucKanalParametre = StackPanelParametreGosterilecekAlan.Children[i] as ucKanalParametre;
                    if (ucKanalParametre.Custom_Secim == false)
                    {
                        aktif += 1;
                        ucKanalParametre.Custom_SecimIsEnabled = false;
                    }
                }
            }

        }

        /* Sağ üst tarafta yer alan ve pencerenin kapatılmasını sağlayan 'X' işaretli buton.*/
        private void btn_Kapat_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /* Arka planda bulunan Kesik Kesik kısımdan butona basılı tutulup sürükleme yapılırsa formun sürekleme efektini sağlayıyor.*/
        private void brd_Surukle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /* Tamam Butonu*/
        private void BtnTamam_OnClick(object sender, RoutedEventArgs e)
        {
            // One parameterized command is built once and reused, with only its parameter values
            // changing per row; every row is written whether edited or not, and the dialog returns
            // true only after the last update.
            var command = new SQLiteCommand(@"UPDATE [T_Parametre] SET [ScopeSecim] = @ScopeSecim ,[ScopeRenk] = @ScopeRenk ,[GrafikNo] = @GrafikNo ,[ScaleLength] = @ScaleLength  WHERE [rowid] = @rowid");
            command.Parameters.Add("rowid", System.Data.DbType.Int32, 4, "rowid");
            command.Parameters.Add("ScopeSecim", System.Data.DbType.Int32, 4, "ScopeSecim");
            command.Parameters.Add("ScopeRenk", System.Data.DbType.String, 10, "ScopeRenk");
            command.Parameters.Add("GrafikNo", System.Data.DbType.Int32, 4, "GrafikNo");
            command.Parameters.Add("ScaleLength", System.Data.DbType.Int32, 7, "ScaleLength");
            for (int i = 0; i < StackPanelParametreGosterilecekAlan.Children.Count; i++)
            {
                var ucKanalParametre = StackPanelParametreGosterilecekAlan.Children[i] as ucKanalParametre;
                command.Parameters["rowid"].Value = ucKanalParametre.Custom_RowID;
                command.Parameters["ScopeSecim"].Value = ucKanalParametre.Custom_Secim;
                command.Parameters["ScopeRenk"].Value = ucKanalParametre.Custom_Renk;
                command.Parameters["GrafikNo"].Value = ucKanalParametre.Custom_GrafikNo;
                command.Parameters["ScaleLength"].Value = ucKanalParametre.Custom_ScaleLength;
                DB.ExecuteNonQuery(command);
            }

            command.Dispose();

            DialogResult = true;
        }
        private void BtnVazgec_OnClick(object sender, RoutedEventArgs e)
        {
            /* 'ShowDialog' ile çalıştırıldığı zaman çalışıyor. 'False' değeri dönüyor.*/
            DialogResult = false;
        }
    }
}
