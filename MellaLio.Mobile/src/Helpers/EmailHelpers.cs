/*
 * Opens the device's email composer with a subject and a single recipient. Every exception,
 * including the not-supported case, is swallowed, so the caller cannot tell whether the composer
 * appeared.
 */
using Microsoft.Maui.ApplicationModel.Communication;

namespace MellaLio.Mobile.Helpers;

public class EmailHelpers
{
    public static async Task CreateEmailMessage(string subject, string recipient)
    {
        try
        {
            var toRecipients = new List<string>();
            toRecipients.Add(recipient);
            var message = new EmailMessage()
            {
                Subject = subject,
                To = toRecipients
            };

            await Email.ComposeAsync(message);
        }
        catch (FeatureNotSupportedException)
        {
            return;
        }
        catch (Exception)
        {
            return;
        }
    }
}
