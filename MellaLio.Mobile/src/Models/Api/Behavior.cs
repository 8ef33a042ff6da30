/*
 * Defines a recordable behavior with its category, code and name, and the points and gray points
 * it carries.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class Behavior
    {
        public int Id { get; set; }
        public BehaviorCategory Category { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int PointValue { get; set; }
        public int GrayPointValue { get; set; }
    }
}
