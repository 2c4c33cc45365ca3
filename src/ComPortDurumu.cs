/*
 * Three states with implicit values 0–2; Kapali, at 0, is the type's default value.
 */
namespace BRIRAVAN
{
public enum ComPortDurumu
{
    Kapali,
    ComPort,
    SanalPort
}
}
