/*
 * Declares an interface with no members in the flooding namespace.
 */
namespace LANNOLOR.Amelia.Flooding
{
    public interface IResult2DMapsEditorView
    {
    }
}
