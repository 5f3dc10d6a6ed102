/*
 * Module command name constants; inherits all interface names and adds none.
 */
namespace LANNOLOR.Amelia.Flooding.Constants
{
    public class CommandNames : Interface.Constants.CommandNames
    {

    }
}
