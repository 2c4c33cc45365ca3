/*
 * Shows the about screen from the settings row with rowid 1. Its stored image bytes, when not
 * null, become the grid background, and its version text is displayed. The constructor assumes
 * that row exists.
 */
using System.Data;
using System.Windows.Controls;
using System.Windows.Media;

namespace BRIRAVAN
{
    public partial class ucHakkimizda : UserControl
    {
        public ucHakkimizda()
        {
            InitializeComponent();

            DataTable dt = DB.GetDataTable("SELECT [HakkimizdaResim], [Versiyon], [VersiyonTarih] FROM [T_Ayarlar] WHERE [rowid] = 1");

            if (!dt.Rows[0].IsNull("HakkimizdaResim"))
            {
                ImageBrush arkaPlanResmi = new ImageBrush()
                {
                    ImageSource = csGenel.ResmiKontroleYukle(csGenel.byteArrayToImage((byte[])dt.Rows[0]["HakkimizdaResim"]))
                };

                Grid_TabloAlani.Background = arkaPlanResmi;
            }

            Label_Versiyon.Content = dt.Rows[0]["Versiyon"].ToString();
        }
    }
}
