/*
 * Nine kinds with implicit values 0–8; OkuDecimal, at 0, is the default value for fields of this
 * type.
 */
namespace BRIRAVAN
{
    public enum ParametreNesneTurleri
    {
        OkuDecimal,
        OkuYazDecimal,
        OkuListe,
        OkuYazListe,
        YarimRadyalGrafik,
        OkuYazRadyal,
        OkuYazCheckBox,
        ucParametreRadyalStatusOlcerOku,
        ucParametreBarOlcerOku
    }
}
