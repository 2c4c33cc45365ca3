namespace BRIRAVAN
{
    /// <summary>
    /// Bir sayfada oluşturulan parametre kontrolü: tablodaki rowid, kontrolün türü, register adresi
    /// ve kontrolün kendisi.
    /// </summary>
    public class EkranParametresi
    {
        public int ID { get; }
        public ParametreNesneTurleri ParametreNesneTuru { get; }
        public string Address { get; }
        public object Nesne { get; }

        public EkranParametresi(int id, ParametreNesneTurleri tur, string address, object nesne)
        {
            ID = id;
            ParametreNesneTuru = tur;
            Address = address;
            Nesne = nesne;
        }
    }
}
