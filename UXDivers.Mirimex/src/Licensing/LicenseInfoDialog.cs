/*
 * Shows a license notice alert once the app has a main page, and limits how often it reappears.
 * RaiseError keeps the first pending message pair in static fields. It then shows the alert at
 * once, or starts one background thread that waits for Application.Current.MainPage. DisplayError
 * lets the alert through on the first call or after two minutes; otherwise it lets it through only
 * rarely, at random. ShowDialog runs on the UI thread: it closes any previous alert, logs, shows a
 * new alert through IAlertService and clears the pending messages.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Application = Microsoft.Maui.Controls.Application;
using Microsoft.Maui.Dispatching;

namespace UXDivers.Mirimex.Licensing
{
    internal class LicenseInfoDialog
    {
        /// <summary>
        /// Two minutes in milliseconds: 1000 * 60 * 2 = 120000.
        /// </summary>
        private const int TIMER_DURATION = 1000 * 60 * 2;
        private static LicenseInfoDialog _instance;

        private bool _isWaitingForMainPage;
        private object _alert;
        private DateTime? _timestamp;
        private static string _message;
        private static string _consoleMessage;

        private LicenseInfoDialog()
        {
        }

        public static LicenseInfoDialog Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LicenseInfoDialog();
                }

                return _instance;
            }
        }

        /// <summary>
        /// A message stored earlier and not yet shown is kept over newer ones, because the fields
        /// are only set while null. When consoleMessage is omitted, the console line repeats
        /// message.
        /// </summary>
        public static void RaiseError(string message, string consoleMessage = null)
        {
            if (_message == null)
            {
                _message = message;
            }

            if (consoleMessage == null)
            {
                consoleMessage = message;
            }

            if (_consoleMessage == null)
            {
                _consoleMessage = consoleMessage;
            }

            if (Application.Current == null || Application.Current.MainPage == null)
            {
                Instance.WaitForMainPageAndShowError(message, consoleMessage);
            }
            else
            {
                Instance.DisplayError(message, consoleMessage);
            }
        }


        private void DisplayError(string message, string consoleException)
        {
            var currentTimestamp = DateTime.Now;
            var showDialog = false;

            if (_timestamp == null)
            {
                showDialog = true;
            }
            else if (currentTimestamp.Subtract(_timestamp.Value).TotalMilliseconds > TIMER_DURATION)
            {
                showDialog = true;
            }
            else
            {
                var random = new Random();
                // Next(1, 500) returns 1 to 499, so only 499 passes: about a 1 in 499 chance per
                // call inside the two-minute window.
                if (random.Next(1, 500) >= 499)
                {
                    showDialog = true;
                }
            }

            if (showDialog)
            {
                ShowDialog(message, consoleException);
            }
        }

        private void WaitForMainPageAndShowError(string message, string consoleException)
        {
            // Calls made while a thread is already waiting return here, so only one waiting thread
            // exists at a time.
            if (_isWaitingForMainPage)
            {
                return;
            }

            _isWaitingForMainPage = true;
            var thread = new System.Threading.Thread(() => { ShowDialogAtStart(message, consoleException); });
            thread.Start();
        }

        private void ShowDialogAtStart(string message, string consoleException)
        {
            while (Application.Current == null || Application.Current.MainPage == null)
            {
                // Blocks only this background thread, checking once per second.
                Task.Delay(1000).Wait();
            }

            _isWaitingForMainPage = false;
            DisplayError(message, consoleException);
        }

        private void ShowDialog(string message, string consoleMessage)
        {
            // Set before dispatching, so the two-minute window starts when the alert is queued,
            // not when it appears.
            _timestamp = DateTime.Now;
            Application.Current.Dispatcher.Dispatch(() =>
            {
                // recover the main message if it was not supplied with the last call
                var currentMessage = _message ?? message;
                var currentConsoleMessage = _consoleMessage ?? consoleMessage;

                // Closes the earlier alert so only one is open at a time.
                DismissDialog();
                Console.WriteLine($"[MIRIMEX LICENSE]: {currentConsoleMessage}");
                _alert = ServiceHelper.GetService<IAlertService>().DisplayAlert(Application.Current!.MainPage, "Mirimex License Information",
                    "This application was built using Mirimex UI Kit.\n\n" + currentMessage + "\n\nPlease include a valid license file to remove this message.", "OK");

                // Cleared so the next RaiseError can store fresh text.
                _message = null;
                _consoleMessage = null;
            });
        }

        private void DismissDialog()
        {
            if (_alert != null)
            {
                ServiceHelper.GetService<IAlertService>().ForceHideAlert(_alert);
                _alert = null;
            }
        }
    }
}
