#pragma warning disable 1591

namespace MellaLio.Mobile {

    public class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant {
    }
}
#pragma warning restore 1591
