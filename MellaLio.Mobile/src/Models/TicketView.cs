/*
 * Holds one event ticket and derives the payment and detail labels a ticket list binds to.
 * AmountPaidString reports payment only for priced sales that are not Gratis. DetailDisplay joins
 * the event date with the guest suffix.
 */
using System;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
    public class TicketView
    {
        public int Id { get; set; }
        public int EventId { get; set; }
        public string EventName { get; set; }
        public EventTypes EventType { get; set; }
        public bool EventIsRepeating => EventType == EventTypes.Repeating;
        public DateTime EventDate { get; set; }
        /// <summary>
        /// Formats EventDate as stored, without local conversion, using the culture's short date
        /// pattern.
        /// </summary>
        public string EventDateString => $"{EventDate:d}";
        public bool SaleHasPrice { get; set; }
        public bool SaleRequireApproval { get; set; }
        public bool IsGuest { get; set; }
        public bool IsApproved { get; set; }
        public decimal AmountPaid { get; set; }
        public PaymentTypes PaymentType { get; set; }
        public bool IsDefault { get; set; }
        public string GuestTicketString
        {
            get
            {
                if (!IsGuest) return string.Empty;
                else return "- Guest Ticket";
            }
        }
        public string AmountPaidString
        {
            get
            {
                // Checks run in order: unpriced sales and Gratis payments show nothing. Otherwise
                // any positive amount reads PAID, and zero or less reads NOT PAID.
                if (!SaleHasPrice) return string.Empty;
                if (PaymentType == PaymentTypes.Gratis) return string.Empty;
                if (AmountPaid > 0) return "PAID";
                else return "NOT PAID";
            }
        }
        public string DetailDisplay
        {
            get
            {
                if (IsDefault) return string.Empty;
                // For a non-guest ticket the suffix is empty, so the result keeps a trailing space
                // after the date.
                return EventDateString + " " + GuestTicketString;
            }
        }
    }
}
