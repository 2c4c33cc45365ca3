/*
 * Requires implementers to expose a Pencereler value that can be read and assigned.
 */
namespace BRIRAVAN
{
interface IPencere
{
    Pencereler Pencere { get; set; }
}
}
