/*
 * Three states numbered 0–2; Calisiyor, at 0, is the default rather than Baglantisiz.
 */
namespace BRIRAVAN
{
public enum SeriPortOkumaDurumu
{
    Calisiyor,
    Calismiyor,
    Baglantisiz
}
}
