/*
 * Shows a device parameter as a drop-down list built from the newline-separated Custom_Liste text,
 * and moves the selected item's index to and from a register through csGenel. The position of a
 * line in the list is the raw register value: a read sets the selection from the register, and a
 * write sends SelectedIndex. Custom_Address and Custom_ParametreDataType are used by both calls,
 * and Custom_Liste must be set before the control loads. After a read, the labels and list turn
 * white on success and red on failure.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace BRIRAVAN
{
    public partial class ucParametreOkuYazListe : UserControl
    {
        public ucParametreOkuYazListe()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Lines of Custom_Liste as split on load; item i of the combo box is line i, so a line's
        /// position is the value the register holds for it.
        /// </summary>
        string[] CustomListe;
        private void UC_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is put back into the visual tree; this check
            // keeps the list from being filled a second time.
            if (CustomComboBoxDeger.Items.Count > 0)
            {
                return;
            }

            // Splits on '\n' only: "Low\nHigh" gives two items, Low at index 0 and High at index
            // 1. Custom_Liste must not be null at this point.
            CustomListe = Custom_Liste.Split('\n');

            for (int i = 0; i < CustomListe.Length; i++)
            {
                CustomComboBoxDeger.Items.Add(CustomListe[i]);
            }
            // The label shows the Custom_Index text as it is, through Custom_ParametreIndex.
            Label_ParemetreAdi.Content = Custom_ParametreIndex;
        }
        [Category("Ek Özellikler")]
        public string Custom_Liste { get; set; }

        [Category("Ek Özellikler")]
        public string Custom_Index { get; set; }
        private string Custom_ParametreIndex
        {
            get => Custom_Index;
        }

        [Category("Ek Özellikler")]
        public int Custom_Address { get; set; }
        [Description("Değerin okunacağı adresin büyüklüğü"), Category("Ek Özellikler"), DefaultValue(1)]
        public DataType Custom_ParametreDataType { get; set; }

        [Description("Değerin ölçeklendirilmesi"), Category("Ek Özellikler"), DefaultValue(1)]
        public decimal Custom_Scaling { get; set; }

        public static readonly DependencyProperty Custom_AciklamaProperty = DependencyProperty.Register("Custom_Aciklama", typeof(string), typeof(ucParametreOkuYazListe), new FrameworkPropertyMetadata("Acıklama"));

        [Category("Ek Özellikler"), DefaultValue("Acıklama")]
        public string Custom_Aciklama
        {
            get => (string)GetValue(Custom_AciklamaProperty);
            set => SetValue(Custom_AciklamaProperty, value);
        }

        public static readonly DependencyProperty Custom_TextProperty = DependencyProperty.Register("Custom_Text", typeof(string), typeof(ucParametreOkuYazListe), new FrameworkPropertyMetadata(""));


        [Category("Ek Özellikler")]
        public string Custom_Text
        {
            get => (string)GetValue(Custom_TextProperty);
            set => SetValue(Custom_TextProperty, value);
        }
        [Category("Ek Özellikler"), DefaultValue(0)]
        public uint Custom_Int
        {
            get
            {
                // With no selection, SelectedIndex is -1, which this unchecked cast turns into
                // 4294967295.
                return (uint)CustomComboBoxDeger.SelectedIndex;
            }
            set
            {
                // Invoke lets Custom_CihazDegeriOkuAsync set the selection after an await that may
                // resume off the UI thread, and it blocks until the index is set.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CustomComboBoxDeger.SelectedIndex = (int)value;
                });
            }
        }


     

      

        /// <summary>
        /// Writes the selected index as the raw value, without Custom_Scaling. With no selection
        /// nothing is written. Any exception is returned as false.
        /// </summary>
        public async Task<bool> Custom_CihazaDegeriYazAsync()
        {
            try
            {
                if (CustomComboBoxDeger.SelectedIndex < 0)
                {
                    return false;
                }
                var result = await csGenel.WriteSingleRegisterAsync(Custom_Address, Custom_ParametreDataType, CustomComboBoxDeger.SelectedIndex);
                if (!result.Success)
                {
                    return false;
                }
                // This is reached only after the device reports success, so a failed or throwing
                // write leaves the list's change state as it was.
                CustomComboBoxDeger.ListeDegisikDurumu = ListeDegisiklikDurumu.Normal;
                CustomComboBoxDeger.Focus();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private async void BtnYaz_OnClick(object sender, RoutedEventArgs e)
        {
			try
			{
				// The longer connect timeout covers both the write and the two-second delay after
				// it; the finally block puts back 200 even if the write throws.
				csGenel.Modbus.ConnectTimeout = 2000;
				await Custom_CihazaDegeriYazAsync();
				await Task.Delay(2000);
			}
			finally
			{
				csGenel.Modbus.ConnectTimeout = 200;
			}
		}


		public async Task<bool> Custom_CihazDegeriOkuAsync()
        {
            var result = await csGenel.ReadSingleRegisterAsync(Custom_Address, Custom_ParametreDataType);
            if (result.Success)
            {
                // The register value is used as an item index: 2 selects the third line of
                // Custom_Liste.
                Custom_Int = Convert.ToUInt32(result.Value);
                UpdateUI(System.Windows.Media.Colors.White);
                return true;
            }
            else
            {
                UpdateUI(System.Windows.Media.Colors.Red);
                return false;
            }
        }
        private void UpdateUI(System.Windows.Media.Color color)
        {
            // Invoke is used because the read may continue off the UI thread after its await.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var brush = new System.Windows.Media.SolidColorBrush(color);
                Label_ParemetreAdi.Foreground = brush;
                Label_ParametreAdi_2.Foreground = brush;

                CustomComboBoxDeger.Foreground = brush;

            });
        }
        private async void BtnOku_OnClick(object sender, RoutedEventArgs e)
        {
           
                await Custom_CihazDegeriOkuAsync();
           
            }
    }
}
