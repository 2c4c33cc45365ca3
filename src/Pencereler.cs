/*
 * An internal enum with ten members numbered 0–9; BOS, at 0, is the default. Because it is
 * internal, only types that are no more accessible can expose it, such as IPencere.
 */
namespace BRIRAVAN
{
    enum Pencereler
    {
        BOS,
        DIJITAL,
        ANALOG,
        PID,
        MOTOR,
        OUTPUTS,
        SCOPE,
        MOTOR_TANIMA,
        ADVANCED,
        TUM_PARAMETRELER
    }
}
