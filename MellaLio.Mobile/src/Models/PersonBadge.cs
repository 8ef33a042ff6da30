/*
 * Badge stored in SQLite with a name, image file name and BadgeTypes value; Id is
 * database-assigned.
 */
using SQLite;

namespace MellaLio.Mobile.Models;

public class PersonBadge
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }


    public string? Name { get; set; }

    public string? ImageFileName { get; set; }

    public BadgeTypes Type { get; set; }
}
