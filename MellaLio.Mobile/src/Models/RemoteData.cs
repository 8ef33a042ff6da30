/*
 * RemoteData carries a raw RemoteResponseTypes value with an optional single item and list.
 * RemoteDataResult does the same with RemoteDataResultTypes and adds success and presence checks.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
    public class RemoteData<T>
    {
        public RemoteResponseTypes Response { get; set; }

        public T? Item { get; set; }

        public List<T>? Items { get; set; }
    }

    public class RemoteDataResult<T>
    {
        public RemoteDataResultTypes Response { get; set; }

        public T? Item { get; set; }

        public List<T>? Items { get; set; }

        /// <summary>
        /// Only the Success value counts; every other result type makes IsNotSuccessful true.
        /// </summary>
        public bool IsSuccessful => Response == RemoteDataResultTypes.Success;

        public bool IsNotSuccessful => !IsSuccessful;

        /// <summary>
        /// Item and Items are checked independently, so a result may report both, either or
        /// neither.
        /// </summary>
        public bool HasItem => Item.IsNotNull();

        public bool HasItems => Items.IsNotNullOrEmpty();

    }
}
