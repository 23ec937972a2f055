/*
 * Declares an empty internal sealed class with no members or behavior.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed class ControlSettings2
    {

    }
}
