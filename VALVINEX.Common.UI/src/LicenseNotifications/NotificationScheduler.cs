/*
 * Decides when to show a subscription-expiry reminder, and remembers per order when one was last
 * shown by storing a date in the current user's registry. ShowNotificationIfNeed reads the stored
 * date, shows the message if it is due, then saves today's date. Registry errors are logged and
 * read as "no stored date".
 */
namespace VALVINEX.Common.UI.LicenseNotifications
{
  // fmt: off
  using System;
  using System.Globalization;

  using Logging;

  using Microsoft.Win32;

  using Utils.LicenseChecking;
  // fmt: on

  public static class NotificationScheduler
  {
    // fmt: off
    private static                                   string _keyName  = "HKEY_CURRENT_USER\\Software\\Tordadex Ukraine LLC\\VALVINEX\\LNotification";
    // fmt: on

    private static void SaveLastNotificationDate(string orderId)
    {
      try
      {
        // Only the date part is saved, in invariant culture, so the parse on read works under any
        // locale.
        Registry.SetValue(_keyName, orderId, DateTime.Now.Date.ToString(CultureInfo.InvariantCulture));
      }
      catch (Exception ex)
      {
        Logger.Log(LogLevel.Warning, ex, $"An error occured during saving '{orderId}' registry value.");
      }
    }

    private static DateTime? GetLastNotificationDate(string orderId)
    {
      try
      {
        var stringValue = Registry.GetValue(_keyName, orderId, null);
        // A missing value means no earlier reminder. Text that will not parse throws, lands in the
        // catch and also returns null, so a reminder is shown.
        return stringValue == null ? null : (DateTime?)DateTime.Parse(stringValue.ToString(), CultureInfo.InvariantCulture);
      }
      catch (Exception ex)
      {
        Logger.Log(LogLevel.Warning, ex, $"An error occured during saving '{orderId}' registry value.");
        return null;
      }
    }

    public static void ShowNotificationIfNeed(ILicenseDetails details)
    {
      // Only subscriptions with 31 or fewer days left go on.
      if(details is null || !details.IsSubscription || details.DaysLeft > 31)
        return;

      // fmt: off
      var lastNotificationDate = GetLastNotificationDate(details.OrderId);
      var message              = $"Your subscription license will expire on {details.LicenseEndDateString}.{Environment.NewLine}Please consider renewing it.";
      // fmt: on

      if(!lastNotificationDate.HasValue)
      {
        NotificationService.ShowNotification("License", message);
        SaveLastNotificationDate(details.OrderId);
        return;
      }

      // Both values are midnight, so the gap is whole days: shown 3 days ago gives 3 days, or 72
      // hours.
      var passedTime = DateTime.Now.Date - lastNotificationDate.Value;
      if(details.DaysLeft > 7 && passedTime.Days >= 7 /*weekly*/)
      {
        NotificationService.ShowNotification("License", message);
        SaveLastNotificationDate(details.OrderId);
        return;
      }

      // Seven or fewer days left means a daily reminder. Because the gap is whole days, 24 hours
      // means at least one calendar day.
      if(details.DaysLeft <= 7 && passedTime.TotalHours >= 24 /*daily*/)
      {
        NotificationService.ShowNotification("License", message);
        SaveLastNotificationDate(details.OrderId);
        return;
      }
    }
  }
}
