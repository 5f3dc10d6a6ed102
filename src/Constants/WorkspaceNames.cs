/*
 * Module workspace name constants; inherits all interface names and adds none.
 */
namespace LANNOLOR.Amelia.Flooding.Constants
{
    public class WorkspaceNames : Interface.Constants.WorkspaceNames
    {

    }
}
