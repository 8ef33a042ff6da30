/*
 * Orders labels by the order the comparer first sees them. It appends each unseen string to an
 * internal list and compares list positions.
 */
namespace UXDivers.Mirimex.Charts;

internal class ChartLabelsDefaultComparer: IComparer<string>
{
    private readonly List<string> _labels = new List<string>();
    
    public int Compare(string? x, string? y)
    {
        // y is recorded before x, so Compare("b","a") on a fresh comparer stores "a" then "b" and
        // returns 1.
        if (_labels.IndexOf(y) == -1)
        {
            _labels.Add(y);
        }

        if (_labels.IndexOf(x) == -1 )
        {
            _labels.Add(x);
        }
        
        int xIndex = _labels.IndexOf(x);
        int yIndex = _labels.IndexOf(y);

        if (xIndex > yIndex)
        {
            return 1;
        }

        if (xIndex < yIndex)
        {
            return -1;
        }

        // Return 0 if no swap is required.
        return 0;
    }
}
