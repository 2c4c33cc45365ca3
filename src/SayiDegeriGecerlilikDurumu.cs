/*
 * Three outcomes numbered 0–2; Gecerli, at 0, is the value an unset field of this type holds.
 */
namespace BRIRAVAN
{
public enum SayiDegeriGecerlilikDurumu
{
    Gecerli,
    EnYüksekDegerdenFazla,
    EnDusukDegerdenAz,
}
}
