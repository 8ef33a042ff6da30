/*
 * Generic HTTP call result holding the status code, an error message, and an optional single item
 * or list.
 */
using System.Net;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class RemoteResponse<T>
    {
        public HttpStatusCode StatusCode { get; set; }

        public string ErrorMessage { get; set; }

        public T? Item { get; set; }

        public List<T>? Items { get; set; }

		/// <summary>
		/// Success is decided from StatusCode alone through the IsSuccessCode helper; ErrorMessage
		/// plays no part.
		/// </summary>
		public bool IsSuccessful => StatusCode.IsSuccessCode();
	}
}
