/*
 * Shows one channel's settings as a row: a selection checkbox, a description and a symbol held in
 * dependency properties, a colour button and two combo boxes for graph number and scale length.
 * Most properties read and write the child controls directly, so their values live in those
 * controls rather than in fields. Picking a colour in the dialog and setting Custom_Renk both put
 * one brush on the button's Background and Custom_BackgroundOver.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace BRIRAVAN
{
    public partial class ucKanalParametre : UserControl
    {
        #region Ozellikler
        public int Custom_RowID { get; set; }
        public string Custom_Index { get; set; }
        /// <summary>
        /// Nullable because it mirrors the checkbox's IsChecked, where null is the indeterminate
        /// state.
        /// </summary>
        public bool? Custom_Secim { set => CheckBoxSecim.IsChecked = value; get => CheckBoxSecim.IsChecked; }
        public bool Custom_SecimIsEnabled { set => CheckBoxSecim.IsEnabled = value; get => CheckBoxSecim.IsEnabled; }
        [System.ComponentModel.Category("Ek Özellikler")]
        [System.ComponentModel.DefaultValue("Aciklama")]
        public string Custom_Aciklama
        {
            get { return (string)GetValue(Custom_AciklamaProperty); }
            set { SetValue(Custom_AciklamaProperty, value); }
        }
        public static DependencyProperty Custom_AciklamaProperty = DependencyProperty.Register("Custom_Aciklama", typeof(string), typeof(ucKanalParametre), new FrameworkPropertyMetadata("Aciklama"));

        [System.ComponentModel.Category("Ek Özellikler")]
        [System.ComponentModel.DefaultValue("Sembol")]
        public string Custom_Sembol
        {
            set
            {
                // A symbol spanning more than one line gets font size 8, and a single-line symbol
                // gets the normal size back. The value must not be null, or Split throws.
                if (value.Split('\n').Length > 1) //büyük sembol
                    LabelSembol.FontSize = 8;
                else
                    LabelSembol.ClearValue(Control.FontSizeProperty);

                SetValue(Custom_SembolProperty, value);
            }
            get { return (string)GetValue(Custom_SembolProperty); }
        }
        /// <summary>
        /// Bindings and styles call SetValue directly and bypass the wrapper above, so the
        /// font-size rule applies only when Custom_Sembol is assigned in code.
        /// </summary>
        public static DependencyProperty Custom_SembolProperty = DependencyProperty.Register("Custom_Sembol", typeof(string), typeof(ucKanalParametre), new FrameworkPropertyMetadata("Sembol"));

        /// <summary>
        /// The getter needs Background to be a SolidColorBrush and returns its colour as a
        /// #AARRGGBB string; the setter accepts any text ColorConverter parses, such as "Red" or
        /// "#FF00FF00", and throws on text it cannot parse.
        /// </summary>
        public string Custom_Renk { get => ((SolidColorBrush)BtnOku.Background).Color.ToString(); set {SolidColorBrush s = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value)); BtnOku.Background = s; BtnOku.Custom_BackgroundOver = s; } }
        /// <summary>
        /// Index into the combo box items; -1 means nothing is selected.
        /// </summary>
        public int Custom_GrafikNo { set => CustomComboBoxGrafik.SelectedIndex = value; get => CustomComboBoxGrafik.SelectedIndex; }
        public int Custom_ScaleLength { set => CustomComboBoxScale.SelectedIndex = value; get => CustomComboBoxScale.SelectedIndex; }
        #endregion
        public ucKanalParametre()
        {
            InitializeComponent();
        }

        private void UC_Loaded(object sender, RoutedEventArgs e) 
        {
        }

        public event EventHandler SecimDegisti;
        private void BtnOku_OnClick(object sender, RoutedEventArgs e) {
            // Uses the Windows Forms dialog, disposed when the handler ends; cancelling leaves the
            // current colour unchanged.
            using System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SolidColorBrush s = new SolidColorBrush(Color.FromArgb(colorDialog.Color.A, colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B));
                BtnOku.Background = s;
                BtnOku.Custom_BackgroundOver = s;
            }
        }
        /// <summary>
        /// Forwards the routed event args unchanged, with this control rather than the checkbox as
        /// sender.
        /// </summary>
        private void CheckBoxSecim_Checked(object sender, RoutedEventArgs e) => SecimDegisti?.Invoke(this, e);
    }
}
