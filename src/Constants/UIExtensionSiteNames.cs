/*
 * Module UI extension site names; inherits all interface names, adding none.
 */
namespace LANNOLOR.Amelia.Flooding.Constants
{
    public class UIExtensionSiteNames : Interface.Constants.UIExtensionSiteNames
    {

    }
}
