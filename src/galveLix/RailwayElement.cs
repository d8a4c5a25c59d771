/*
 * Road segment that inherits all of its behaviour from RoadElement.
 */
namespace galveLix
{
	public class RailwayElement : RoadElement
	{ }
}
