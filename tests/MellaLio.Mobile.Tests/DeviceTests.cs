/*
 * Drives the school picker from a fresh phone: tapping a country narrows the list to its states,
 * and a state to its schools. Tapping a school whose sign-in is disabled stops at a notice.
 */
namespace MellaLio.Mobile.Tests;

[Collection("Device")]
public class DeviceTests
{
    [Fact]
    public void FindYourSchool_ListsCountriesStatesAndSchools_AndRefusesASchoolWithoutSignIn()
    {
        using var phone = new Harness();
        Assert.Contains("- United States", phone.Screen);
        Assert.Contains("- Canada", phone.Screen);

        Assert.Contains("- Texas", phone.Input("tap United States"));
        Assert.DoesNotContain("Ontario", phone.Screen);

        Assert.Contains("Old Mill School", phone.Input("tap Texas"));
        Assert.DoesNotContain("Willamette", phone.Screen);

        Assert.Contains("Access is currently disabled", phone.Input("tap Old Mill School"));

        // The first back leaves the notice, and the second brings the state list back with Texas
        // on it.
        phone.Input("back");
        Assert.Contains("- Texas", phone.Input("back"));
    }
}
