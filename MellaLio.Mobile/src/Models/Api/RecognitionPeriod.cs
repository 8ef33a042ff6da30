/*
 * A named period with an id and a flag marking the default one.
 */
using AutoMapper;

namespace MellaLio.Mobile.Models.Api;

public class RecognitionPeriod
{
    public int Id { get; set; }

    public string Name { get; set; }

    public bool IsDefault { get; set; }
}
