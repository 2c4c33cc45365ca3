/*
 * Shows or hides each parameter control on this production screen according to the selection flag
 * stored in the database for the current device, and reapplies this every time the control loads.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BRIRAVAN
{
    public partial class ucProduction : UserControl
    {
        private readonly List<EkranParametresi> EkranParametreListesi = new List<EkranParametresi>();
        public ucProduction()
        {
            this.InitializeComponent();
        }

        public void EkraniGuncelle()
        {
            string aktifKanalNo = "";

            for (int i = 0; i < EkranParametreListesi.Count; i++)
            {
                // Radial-gauge entries are skipped, so their visibility is never changed here.
                if (EkranParametreListesi[i].ParametreNesneTuru != ParametreNesneTurleri.YarimRadyalGrafik)
                {
                    int parametreId = EkranParametreListesi[i].ID;
                    if (parametreId > 0)
                    {
                        // IFNULL turns a null Secim column into 0 for the current device and
                        // parameter.
                        var objSelectionState = DB.GetValue("SELECT IFNULL([Secim], 0) AS Secim FROM [T_CihazParametreEslesme] WHERE [CihazId] = " + csGenel.SurucuId.ToString() + " AND [ParametreId] = " + parametreId.ToString(), "Secim");
                        // When no matching row exists, the parameter counts as unselected.
                        if (objSelectionState == null) objSelectionState = 0;
                        // Only the exact text "1" selects; a stored 2, for example, collapses the
                        // control.
                        bool secim = objSelectionState.ToString() == "1";

                        // Throws InvalidCastException if Nesne is not a UserControl.
                        UserControl UC = (UserControl)EkranParametreListesi[i].Nesne;
                        if (secim)
                        {
                            UC.Visibility = Visibility.Visible;
                            aktifKanalNo += "," + parametreId.ToString();
                        }
                        else
                        {
                            UC.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded more than once, so visibility is re-read each time.
            this.EkraniGuncelle();
        }
    }
}
