/*
 * Declares a class with no members, so it defines no constants.
 */
namespace LANNOLOR.Amelia.Flooding.Interface.Constants
{
    public class EventTopicNames
    {
    }
}
