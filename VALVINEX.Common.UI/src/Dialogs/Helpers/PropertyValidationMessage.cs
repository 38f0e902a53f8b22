/*
 * Immutable pair of a property name and one validation failure message for it.
 */
namespace VALVINEX.Common.UI.Dialogs.Helpers
{
    public class PropertyValidationMessage
    {
        public PropertyValidationMessage(string propertyName, string message)
        {
            PropertyName = propertyName;
            Message = message;
        }

        public string PropertyName { get; }

        public string Message { get; }
    }
}
