/*
 * Declares one empty internal interface, a type with no members.
 */
namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    internal interface IAdControlClass { }
}
