/*
 * Describes a hall pass type and labels it with its duration in minutes, so "Library" with 10
 * gives "Library (10 mins)".
 */
namespace MellaLio.Mobile.Models;

public class HallPassView
{
    public string Code{ get; set; }
    public string Name{ get; set; }
    public string Description{ get; set; }
    public int Duration{ get; set; }
    
    //Computed Properties
    public string NameDurationDisplay => $"{Name} ({Duration} mins)";
}
