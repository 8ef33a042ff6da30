/*
 * Describes one school beacon by name, number, description, owner and location text.
 */
using AutoMapper;

namespace MellaLio.Mobile.Models.Api;

public class SchoolBeacon
{
    public string Name { get; set; }

    public int Number { get; set; }

    public string Description { get; set; }

    public string Owner { get; set; }

    public string Location { get; set; }
}
