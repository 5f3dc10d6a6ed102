/*
 * Module event topic constants; inherits all interface topics and adds none.
 */
namespace LANNOLOR.Amelia.Flooding.Constants
{
    public class EventTopicNames : Interface.Constants.EventTopicNames
    {

    }
}
