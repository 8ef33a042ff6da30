/*
 * School details with nested emergency, configuration and news data.
 */
using System.Collections.Generic;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models.Api;

public class School 
{
    public string Code { get; set; }
        
    public string Name { get; set; }

    public string PageName { get; set; }

    public bool IsStoreEnabled { get; set; }

    public bool IsHouseSystemEnabled { get; set; }

    public Emergency Emergency { get; set; }

    public AppConfiguration Configuration { get; set; }

    public List<SchoolNews> News { get; set; }

    /// <summary>
    /// Both flags are recomputed on every read through the IsNotNull helpers. HasEmergency checks
    /// that Emergency is set, and HasNews checks that News is set and has items.
    /// </summary>
    public bool HasEmergency
    {
        get { return Emergency.IsNotNull(); }
    }

    public bool HasNews
    {
        get { return News.IsNotNullOrEmpty(); }
    }
}
