/*
 * Settings payloads: a date format string, the success flag and message of an SMTP test, and an
 * API token with its id and name.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto
{
    public class DateFormatDto
    {
        public string Format { get; set; }
    }

    public class TestSmtpResultDto
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public class ApiTokenDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Token { get; set; }
    }
}
