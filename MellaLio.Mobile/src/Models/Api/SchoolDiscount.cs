/*
 * A school discount with an image file name, an optional expiration time that may be null and a
 * sort-order number.
 */
using AutoMapper;
using System;

namespace MellaLio.Mobile.Models.Api;

public class SchoolDiscount
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string ImageFileName { get; set; }

    public DateTime? ExpirationDateTime { get; set; }

    public int SortOrderNumber { get; set; }
}
