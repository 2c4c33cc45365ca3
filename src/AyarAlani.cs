/*
 * Enumerates setting fields with explicit values 0 through 23, so each member's integer does not
 * depend on its position in the list.
 */
namespace BRIRAVAN
{
public enum AyarAlani
{
    /// <summary>
    /// The values run from 0 with no gaps, so the highest value plus one (23 + 1 = 24) equals the
    /// member count.
    /// </summary>
    SanalComPort = 0,
    ComPort = 1,
    AktifSurucu = 2,
    IdentifierID = 3,
    ScopeOrnekKayitSayisi = 4,
    ScopeBeklemeSuresi = 5,
    GrafikBilgilendirme = 6,
    Grafik1 = 7,
    Grafik2 = 8,
    Grafik3 = 9,
    Grafik4 = 10,
    Dil = 11,
    HallTanimaAdresi = 12,
    HallPaternOkumaAdresi = 13,
    HallIslemDurumuSorgulamaAdresi = 14,
    HallKonfigurasyonOkumaYazmaAdresi = 15,
    GrafikGosterimSekli = 16,
    GrafikDegerAraligi = 17,
    GrafikEnDusukDeger = 18,
    GrafikEnYuksekDeger = 19,
    FirmwareVersiyonAdresi = 20,
    HardwareVersiyonAdresi = 21,
    FabrikaAyarlariAdresi = 22,
    FabrikaAyarlariDeger = 23,
}
}
