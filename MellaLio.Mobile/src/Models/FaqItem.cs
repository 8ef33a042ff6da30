/*
 * One frequently asked question paired with its answer text.
 */
namespace MellaLio.Mobile.Models
{
    public class FaqItem
    {
        public string Question { get; set; }
        public string Answer { get; set; }
    }
}
