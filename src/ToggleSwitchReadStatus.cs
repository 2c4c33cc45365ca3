/*
 * Offline is 0, so a newly declared field of this type is Offline until it is assigned.
 */
namespace BRIRAVAN
{
public enum ToggleSwitchReadStatus
{
    Offline,
    Online,
}
}
