/*
 * Holds one class with its code, category, period, section number and subject. It also has an
 * IsDefault flag and a flag for whether a description exists.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class ClassView
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PeriodName { get; set; }
        public string SectionNumber { get; set; }
        public string Subject { get; set; }
        public bool IsDefault { get; set; }

        public bool HasDescription => Description.IsNotNullOrEmpty();
    }
}
