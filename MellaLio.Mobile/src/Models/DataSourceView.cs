/*
 * Identifies a data source by its id and name.
 */
namespace MellaLio.Mobile.Models
{
    public class DataSourceView
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
