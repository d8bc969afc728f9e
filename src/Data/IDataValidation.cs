using System.Windows;
using System.Windows.Controls;

namespace Dravenex.Windows.Data
{
    /// <summary>
    /// Provides a mechanism to validate data during binding operations.
    /// </summary>
    public interface IDataValidation
    {
        //
        // Returns an empty string if the value for the specified column is valid, otherwise an error message to display.
        //
        string GetError(string columnName);

        //
        // Returns an empty string if the value for the specified column is valid, otherwise a warning message to display. 
        //
        string GetWarning(string columnName);
    }
}
