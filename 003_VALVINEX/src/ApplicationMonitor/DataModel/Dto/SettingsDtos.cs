namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto
{
    public class DateFormatDto
    {
    }

    public class TestSmtpResultDto
    {
    }

    public class ApiTokenDto
    {
    }
}
