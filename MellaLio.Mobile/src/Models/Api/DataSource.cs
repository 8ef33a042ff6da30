namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// Where a record was made (the app sends its platform and idiom as an id).
/// </summary>
public class DataSource
{
    public DataSource()
    {
    }

    /// <summary>
    /// Only Id is set; Name stays null.
    /// </summary>
    public DataSource(int id)
    {
        Id = id;
    }

    public int Id { get; set; }

    public string Name { get; set; }
}
