using System.Collections.Generic;
using System.Linq;

namespace VALVINEX.Common.UI.TreeListSupport
{
    /// <summary>
    /// The validation messages of one field; ValidationDecorator shows them.
    /// </summary>
    public class ValidationFieldModel
    {
        public List<string> ValidationErrors { get; } = new List<string>();

        public List<string> ValidationWarnings { get; } = new List<string>();

        public bool HasError => ValidationErrors.Any();

        public bool HasWarning => ValidationWarnings.Any();
    }
}
