/*
 * One chosen option on a ticket, storing both ids and names of the option and its item, plus the
 * extra price.
 */
namespace MellaLio.Mobile.Models.Api;

public class TicketOption
{
    public int Id { get; set; }

    public int OptionId { get; set; }

    public string OptionName { get; set; }

    public int OptionItemId { get; set; }

    public string OptionItemName { get; set; }

    public decimal AdditionalPrice { get; set; }
}
