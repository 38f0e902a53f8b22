/*
 * Holds the command-line switch strings of a document generator as compile-time constants, each
 * with a leading slash, so code that builds or parses arguments shares one spelling.
 */
namespace VALVINEX.Common.Helpers.CommandLineOptions
{
    public class DocuGeneratorConstants
    {
        public const string TemplateArgument     = "/template";
        public const string NameArgument         = "/name";
        public const string OutArgument          = "/out";
        public const string RecordArgument       = "/record";
        public const string CloseArgument        = "/close";
        public const string NoAutoOpenArgument   = "/noAutoOpen";
        public const string ConvertArgument      = "/convert";
        public const string NoneKeyArgument      = "/noneKey";
    }
}
