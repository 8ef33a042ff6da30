/*
 * Groups behaviors under a name with a display color code.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class BehaviorCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ColorCode { get; set; }
    }
}
