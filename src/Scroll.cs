using System.Windows.Controls;

namespace BRIRAVAN
{
    /// <summary>
    /// Liste kaydırma yardımcıları.
    /// </summary>
    public static class Scroll
    {
        /// <summary>
        /// Listeyi son elemanına kaydırır.
        /// </summary>
        public static void ToBottom(ListBox liste)
        {
            if (liste.Items.Count > 0)
            {
                liste.ScrollIntoView(liste.Items[liste.Items.Count - 1]);
            }
        }
    }
}
