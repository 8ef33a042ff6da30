/*
 * Holds one school news item and derives the preview text, image address, contact and link flags,
 * and date strings a news screen binds to. Each of the three links has its own presence flag and a
 * display copy passed through Truncate with 45. HasContact is true when either an email address or
 * a phone number is present. All four date strings convert the stored time to local and become
 * empty when IsDefault is set.
 */
using System;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class SchoolNewsView
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string ImageFileName { get; set; }
        public string Link { get; set; }
        public string LinkTwo { get; set; }
        public string LinkThree { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public bool IsHeadline { get; set; }
        public bool IsDefault { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// Passes the full message through Truncate with a limit of 75 for a short preview.
        /// </summary>
        public string MessageShortDisplay => Message.Truncate(75);
        public bool HasImage => ImageFileName.IsNotNullOrEmpty();
        public string ImageUri
        {
            get
            {
                // An empty string stands in when no file name is set, rather than the bare base
                // address.
                if (HasImage) return AppConstants.ImagesBaseUri + ImageFileName;
                else return string.Empty;
            }
        }
        public bool HasEmailAddress => EmailAddress.IsNotNullOrEmpty();
        public bool HasPhoneNumber => PhoneNumber.IsNotNullOrEmpty();
        public bool HasContact => HasEmailAddress || HasPhoneNumber;
        public bool HasLink => Link.IsNotNullOrEmpty();
        public string LinkDisplay => Link.Truncate(45);
        public bool HasLinkTwo => LinkTwo.IsNotNullOrEmpty();
        public string LinkTwoDisplay => LinkTwo.Truncate(45);
        public bool HasLinkThree => LinkThree.IsNotNullOrEmpty();
        public string LinkThreeDisplay => LinkThree.Truncate(45);
        public string CreatedDateDisplay
        {
            get
            {
                // Short date only; CreatedDateTimeDisplay below shows the full date and time.
                if (!IsDefault) return CreatedDate.ToLocalTime().ToShortDateString();
                return string.Empty;
            }
        }
        public string CreatedDateTimeDisplay
        {
            get
            {
                // ToString with no format uses the current culture's general date and time
                // pattern.
                if (!IsDefault) return CreatedDate.ToLocalTime().ToString();
                return string.Empty;
            }
        }
        public string UpdatedDateDisplay
        {
            get
            {
                // Same rules as CreatedDateDisplay, applied to UpdatedDate.
                if (!IsDefault) return UpdatedDate.ToLocalTime().ToShortDateString();
                return string.Empty;
            }
        }
        public string UpdatedDateTimeDisplay
        {
            get
            {
                if (!IsDefault) return UpdatedDate.ToLocalTime().ToString();
                return string.Empty;
            }
        }
    }
}
