/*
 * Provides a reset button that, on click, writes a configured value to a configured register
 * through csGenel. A host can instead subscribe to Custom_ButtonOzellestir to handle the click
 * itself. Address, data type and value must be set before clicking.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BRIRAVAN
{
    public partial class ucParametreSifirlaButtonStatus : UserControl
    {
        public ucParametreSifirlaButtonStatus()
        {
            InitializeComponent();
            // The button text is replaced from application resources only when Dil is "1";
            // otherwise the XAML text stays.
            if (Properties.Settings.Default.Dil == "1") ButtonSifirla.Custom_ButtonText = Application.Current.Resources["String_SifirlaStatus"].ToString();
        }

        /* Parametre Ayarları */
        [Description("Değerin okunacağı adresi")]
        [Category("Ek Özellikler")]
        public int Custom_Address { get; set; }

        [Description("Değerin okunacağı adresin büyüklüğü")]
        [Category("Ek Özellikler")]
        public DataType Custom_ParametreDataType { get; set; }

        [Description("Değerin okunacağı adresin büyüklüğü")]
        [Category("Ek Özellikler")]
        public int Custom_YazilacakDeger { get; set; }

        public event EventHandler Custom_ButtonOzellestir;

        private async void ButtonSifirla_OnClick(object sender, RoutedEventArgs e)
        {
            // Any subscriber replaces the write entirely, so the register write runs only when
            // nobody has subscribed.
            if (Custom_ButtonOzellestir != null) Custom_ButtonOzellestir.Invoke(this, EventArgs.Empty);
            else await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, Custom_YazilacakDeger);
        }
    }
}
