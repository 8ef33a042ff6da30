/*
 * Holds a contact's name, email and phone, each with a flag that is true only for a non-empty
 * value. ActivityView and EventView combine these flags to decide whether contact details are
 * shown at all.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class ContactView
    {
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }

        public bool HasName => Name.IsNotNullOrEmpty();
        public bool HasEmailAddress => EmailAddress.IsNotNullOrEmpty();
        public bool HasPhoneNumber => PhoneNumber.IsNotNullOrEmpty();
    }
}
