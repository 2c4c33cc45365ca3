/*
 * Matches ListeDegisiklikDurumu for its first two values and adds a third member, Hatali, at value
 * 2.
 */
namespace BRIRAVAN
{
public enum SayiDegisiklikDurumu
{
    Normal,
    DeğisVar,
    Hatali,
}
}
