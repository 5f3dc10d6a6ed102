/*
 * Defines a contract whose one method receives a changed selection as an object.
 */
namespace LANNOLOR.Amelia.Flooding
{
    public interface IFlow2DBoundaryEditor
    {
        void SelectionChangedOp(object obj);
    }
}
