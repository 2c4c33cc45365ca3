/*
 * A combo box that records its selected index when it gains focus. If the index differs when it
 * loses focus, the box marks itself as changed. ListeDegisikDurumu stores that state and, while
 * DegisiklikOldugundaFarkliRenkteGoster is true, sets Foreground to white for Normal and to ARGB
 * 255,56,252,196 for DeğisVar.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BRIRAVAN
{
    class CustomComboBox : ComboBox
    {
        ListeDegisiklikDurumu privateListeDegisikDurumu;
        /// <summary>
        /// The index captured on gaining focus. It stays 0 until the first GotFocus.
        /// </summary>
        int OldValue;

        public CustomComboBox()
        {
            this.GotFocus += OnGotFocus;
            this.LostFocus += OnLostFocus;
        }

        public bool _DegisiklikOldugundaFarkliRenkteGoster = true;
        public bool DegisiklikOldugundaFarkliRenkteGoster
        {
            get
            {
                return _DegisiklikOldugundaFarkliRenkteGoster;
            }
            set { _DegisiklikOldugundaFarkliRenkteGoster = value; }
        }

        public ListeDegisiklikDurumu ListeDegisikDurumu
        {
            get { return privateListeDegisikDurumu; }
            set
            {
                privateListeDegisikDurumu = value;
                // With the flag off, the state is still stored but the foreground is left
                // untouched. Turning the flag on later does not repaint.
                if (DegisiklikOldugundaFarkliRenkteGoster)
                {
                    switch (value)
                    {
                        case ListeDegisiklikDurumu.Normal:
                            this.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                            break;
                        case ListeDegisiklikDurumu.DeğisVar:
                            this.Foreground = new SolidColorBrush(Color.FromArgb(255, 56, 252, 196));
                            break;
                        default:
                            this.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                            break;
                    }
                }
            }
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            OldValue = ((ComboBox)sender).SelectedIndex;
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Only a changed index sets DeğisVar, and nothing in this class sets the state back to
            // Normal.
            if (OldValue != this.SelectedIndex)
            {
                ListeDegisikDurumu = ListeDegisiklikDurumu.DeğisVar;
            }
        }

    }
}
