/*
 * Two states, Normal at 0 and DeğisVar at 1, so a field of this type starts as Normal.
 */
namespace BRIRAVAN
{
public enum ListeDegisiklikDurumu
{
    Normal,
    DeğisVar
}
}
