namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A class the person is enrolled in.
/// </summary>
public class Class
{
    public int Id { get; set; }

    public string Code { get; set; }

    public ClassCategory Category { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public ClassPeriod Period { get; set; }

    public string SectionNumber { get; set; }

    public string Subject { get; set; }
}

public class ClassCategory
{
    public int Id { get; set; }

    public string Name { get; set; }
}

/// <summary>
/// The school-day period a class meets in.
/// </summary>
public class ClassPeriod
{
    public int Id { get; set; }

    public string Name { get; set; }
}
