/*
 * An event ticket held by a person, possibly as the guest of another person. It carries sale
 * settings, approval state, amount paid, payment type, creation time and chosen options.
 */
using MellaLio.Mobile.Helpers;
using System;
using System.Collections.Generic;

namespace MellaLio.Mobile.Models.Api;

public class Ticket
{
    public int Id { get; set; }

    public Event Event { get; set; }

    public TicketSaleDetail Sale { get; set; }

    public PersonItemIdentifier Person { get; set; }

    public PersonItemIdentifier GuestOfPerson { get; set; }

    public bool IsApproved { get; set; }

    public decimal AmountPaid { get; set; }

    public MellaLio.Mobile.Models.Enums.PaymentTypes PaymentType { get; set; }

    public DateTime CreatedDate { get; set; }

    public List<TicketOption> Options { get; set; }

    /// <summary>
    /// Recomputed on each read: true whenever GuestOfPerson is set, regardless of any other field.
    /// </summary>
    public bool IsGuest
    {
        get { return GuestOfPerson.IsNotNull(); }
    }
}
