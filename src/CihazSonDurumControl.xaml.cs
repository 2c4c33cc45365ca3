/*
 * Shows a register value as a row of on/off indicators. Custom_RegisterOku reads the register at
 * Custom_Address as Custom_ParametreDataType, turns the value into a binary string padded to the
 * item count, and stores it in Custom_OkuText. It then has HataSayisalKoduListeyeAktar set each
 * ImageLabelControl's state from the digits in Label_HataSayisalKodu. The refresh button runs the
 * same read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;


namespace BRIRAVAN
{
    /// <summary>
    /// Interaction logic for CihazSonDurumControl.xaml
    /// </summary>
    public partial class CihazSonDurumControl : UserControl
    {
        [Category("Ek Özellikler")]
        public int Custom_Index { get; set; }
        [Category("Ek Özellikler")]
        public int Custom_Address { get; set; }
        /// <summary>
        /// Tells csGenel how to read the register and how to render the value in binary.
        /// </summary>
        public DataType Custom_ParametreDataType { get; set; }
        public List<ImageLabelControl> _Custom_Liste = new List<ImageLabelControl>();

        public CihazSonDurumControl()
        {
            InitializeComponent();
            // The ItemsControl takes this list instance, so assigning a new list to Custom_Liste
            // later changes neither what it shows nor which items get updated.
            this.ItemsControlListe.ItemsSource = Custom_Liste;
        }

        /// <summary>
        /// Maps digits onto items from right to left: the character at i goes to item Length-1-i.
        /// For "0101" with four items, items 0 and 2 become active and items 1 and 3 inactive.
        /// </summary>
        private void HataSayisalKoduListeyeAktar()
        {
            string gelen = Label_HataSayisalKodu.Content.ToString();
            // The string can be longer than Custom_Liste, because padding only ever adds zeros
            // and never trims; bits with no item are skipped.
            if (ItemsControlListe.Items.Count > 0 && gelen.Length > 0)
            {
                for (int i = 0; gelen.Length > i; i++)
                {
                    // Leading characters past the last item have no indicator; with four items,
                    // the first two characters of "000101" are skipped.
                    if (gelen.Length - 1 - i >= ItemsControlListe.Items.Count)
                    {
                        continue;
                    }
                    if (gelen[i] == '1')
                    {
                        ((ImageLabelControl)ItemsControlListe.Items[gelen.Length - 1 - i]).Custom_AktiflikDurumu = true;
                    }
                    else
                    {
                        ((ImageLabelControl)ItemsControlListe.Items[gelen.Length - 1 - i]).Custom_AktiflikDurumu = false;
                    }
                }
            }
        }
        public bool Custom_RegisterOku()
        {
            object value;
            // If the read fails, nothing changes and false is returned, so the indicators keep
            // their previous states.
            if (csGenel.ReadSingleRegister(this.Custom_Address, this.Custom_ParametreDataType, out value))
            {
                string str = csGenel.DataTypeValueToBinary(this.Custom_ParametreDataType, value);
                // Pads to the list length so each item gets a digit; with eight items, "101"
                // becomes "00000101".
                if (str.Length < this.Custom_Liste.Count)
                {
                    int tmp = str.Length;
                    for (int i = 0; i < this.Custom_Liste.Count - tmp; i++)
                    {
                        str = "0" + str;
                    }
                }
                Custom_OkuText = str;
                // Invoke is synchronous, so the indicators are already updated when this method
                // returns true.
                Application.Current.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        HataSayisalKoduListeyeAktar();
                    })
                );

                return true;
            }
            else
            {
                return false;
            }
        }

        [Category("Ek Özellikler")]
        public List<ImageLabelControl> Custom_Liste
        {
            get { return this._Custom_Liste; }
            set { this._Custom_Liste = value; }
        }

        [Category("Ek Özellikler"), DefaultValue("0")]
        public string Custom_OkuText
        {
            get
            {
                return (string)GetValue(CihazSonDurumControl.Custom_OkuTextProperty);
            }
            set
            {
                // Uses the same zero padding as Custom_RegisterOku, so text assigned directly also
                // has a digit for every item.
                if (value.Length < this.Custom_Liste.Count)
                {
                    int tmp = value.Length;
                    for (int i = 0; i < this.Custom_Liste.Count - tmp; i++)
                    {
                        value = "0" + value;
                    }
                }
                // SetValue must run on the control's owning thread; going through the dispatcher
                // lets a background caller use this setter.
                Application.Current.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        SetValue(CihazSonDurumControl.Custom_OkuTextProperty, value);
                    })
                );
            }
        }
        private static DependencyProperty Custom_OkuTextProperty = DependencyProperty.Register("Custom_OkuText", typeof(string), typeof(CihazSonDurumControl), new FrameworkPropertyMetadata("0"));

        private static readonly DependencyProperty Custom_RowProperty = DependencyProperty.Register("Custom_Row", typeof(int), typeof(CihazSonDurumControl), new FrameworkPropertyMetadata(2));
        [Category("Ek Özellikler"), DefaultValue(2)]
        public int Custom_Row
        {
            get
            {
                return (int)GetValue(CihazSonDurumControl.Custom_RowProperty);
            }
            set
            {
                Application.Current.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        SetValue(CihazSonDurumControl.Custom_RowProperty, value);
                    })
                );
            }
        }

        private void Button_Yenile_Click(object sender, RoutedEventArgs e)
        {
            this.Custom_RegisterOku();
        }
    }
}
