/*
 * Shows validation failures in one message box: the header line, then one "Property: message" line
 * per entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALVINEX.Common.MessageBox;

namespace VALVINEX.Common.UI.Dialogs.Helpers
{
    public class CommonDialogService
    {
        public void ShowValidationErrorsDialog(List<PropertyValidationMessage> messages, string header)
        {
            var lines = messages.Select(m => $"{m.PropertyName}: {m.Message}");
            ValvinexMessageBox.Show("Validation", header + Environment.NewLine + string.Join(Environment.NewLine, lines));
        }
    }
}
