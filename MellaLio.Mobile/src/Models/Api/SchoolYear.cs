/*
 * A school year identified by Id, with a name; the int constructor sets only Id.
 */
namespace MellaLio.Mobile.Models.Api;

public class SchoolYear
{
    public SchoolYear()
    {
    }

    public SchoolYear(int id)
    {
        Id = id;
    }

    public int Id { get; set; }

    public string Name { get; set; }
}
