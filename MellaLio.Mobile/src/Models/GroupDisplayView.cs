/*
 * Display model for a group with its image, color and points. It builds an image URI from the
 * shared base and a pluralized points label.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models;

public class GroupDisplayView
{
    public string Code { get; set; }
    public string Name { get; set; }
    public string ImageFileName { get; set; }
    public string ColorCode { get; set; }
    public int Points { get; set; }
    
    //Computed Properties
    public bool HasImage => ImageFileName.IsNotNullOrEmpty();
    public string ImageUri => HasImage ? $"{AppConstants.ImagesBaseUri}{ImageFileName}" : string.Empty;
    /// <summary>
    /// Singular only for exactly 1. The N0 format adds group separators with no decimals, so 1500
    /// shows "1,500 points" under en-US.
    /// </summary>
    public string PointsDisplay => Points == 1 ? "1 point" : $"{Points:N0} points";
}
