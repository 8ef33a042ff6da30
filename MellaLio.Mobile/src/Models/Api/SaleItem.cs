/*
 * Three data types for a purchase. Item names the product, and SaleItem holds the quantity, unit
 * price, creation time, a nullable received time and the chosen options. Each SaleItemOption adds
 * an extra price, and no total is computed here.
 */
using System;
using System.Collections.Generic;

namespace MellaLio.Mobile.Models.Api;

public class Item
{
    public string Name { get; set; }
}

public class SaleItem
{
    public Item Item { get; set; }

    public int Quantity { get; set; }

    public decimal UnitPrice { get; set; }

    public DateTime? ReceivedDate { get; set; }

    public DateTime CreatedDate { get; set; }

    public List<SaleItemOption> Options { get; set; }
}

public class SaleItemOption
{
    public string OptionName { get; set; }

    public string OptionChoiceName { get; set; }

    public decimal AdditionalPrice { get; set; }
}
