namespace BRIRAVAN
{
    /// <summary>
    /// Bir sayfada oluşturulan parametre kontrolü: tablodaki rowid, kontrolün türü ve kontrolün
    /// kendisi. Register adresini kontrol kendisi tutar; buradaki adres okunmaz.
    /// </summary>
    public class EkranParametresi
    {
        public int ID { get; }
        public ParametreNesneTurleri ParametreNesneTuru { get; }
        public object Nesne { get; }

        public EkranParametresi(int id, ParametreNesneTurleri tur, string address, object nesne)
        {
            ID = id;
            ParametreNesneTuru = tur;
            Nesne = nesne;
        }
    }
}
