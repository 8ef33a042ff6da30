/*
 * Two flags for a ticket sale: whether it has a price and whether it requires approval.
 */
namespace MellaLio.Mobile.Models.Api;

public class TicketSaleDetail
{
    public bool HasPrice { get; set; }

    public bool RequireApproval { get; set; }
}
