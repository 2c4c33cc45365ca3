using System.Collections.ObjectModel;

namespace BRIRAVAN
{
    /// <summary>
    /// ucStatus uyarı listesinin kaynağı.
    /// </summary>
    public class WarningViewModel
    {
        public ObservableCollection<string> WarningList { get; } = new ObservableCollection<string>();
    }
}
