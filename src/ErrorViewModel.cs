using System.Collections.ObjectModel;

namespace BRIRAVAN
{
    /// <summary>
    /// ucStatus hata listesinin kaynağı.
    /// </summary>
    public class ErrorViewModel
    {
        public ObservableCollection<string> ErrorList { get; } = new ObservableCollection<string>();
    }
}
