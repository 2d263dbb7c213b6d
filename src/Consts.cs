/*
 * Shared constants for an Excel add-in that fills blank cells in selected columns: status-bar and
 * warning texts, registry and licensing identifiers, help and license file names, and two enums.
 * Several messages are composite format strings, so callers must supply their placeholder
 * arguments through string.Format. ProductHelpFilePath is built from ProductDirectory, which looks
 * up the folder of the assembly that contains Consts.
 */
using System.Collections.Generic;
using System.IO;
using AddinExpress.AddIns.Common;

namespace AddinExpress.AddIns.xlFillBlankCells
{
    public static class Consts
    {
        #region Public Messages/Contants
        #region Status Bar Messages
        public const string StatusBarReplicating = "Fill Blank Cells for Microsoft Excel is filling empty cells in the selected columns...";
        #endregion

        #region Message/Text Box captions
        /// <summary>
        /// Takes three arguments in order; for example, string.Format(TextLockedCells, 3, "s",
        /// "were") yields "3 locked cells were not processed.", so the caller chooses the plural
        /// suffix and verb for the count.
        /// </summary>
        public const string TextLockedCells = "{0} locked cell{1} {2} not processed.";
        #endregion

        #region MessageBox Messages

        #region Warnings
        public const string msgWarningRangeContainsNOData = "Fill Blank Cells for Excel cannot process the selected range.\nPlease make sure the selection contains any data and try again.";
        /// <summary>
        /// {0} receives the workbook name; the escaped quotes around it are part of the message.
        /// </summary>
        public const string msgWarningMultipleSheetsSelected = "Multiple sheets are selected in workbook \"{0}\".\nFor Fill Blank Cells for Excel to work correctly, please ungroup sheets and run the add-in again.";
        public const string msgWarningRangeIsNotValid = "The selection is not valid!\nIt must contain one block of contiguous cells and at least two data rows.";
        public const string msgWarningRangeHasntBlanks = "Fill Blank Cells for Excel cannot process the selected range.\nPlease make sure the selection has blank cells.";
        #endregion

        #endregion
        #endregion



        #region Product Info
        public const string ADXRegistryKey = @"Software\Add-in Express\Fill Blank Cells for Excel";
        public const string CollectionName = "";
        public const string CollectionNameFull = "";
        /// <summary>
        /// Maps a boolean to a one-letter suffix: false gives "T" and true gives "R"; these are the
        /// only two keys.
        /// </summary>
        public static readonly Dictionary<bool, string> RegSuffixes = new Dictionary<bool, string>() {{false, "T"}, {true, "R"}};
        public const bool ProductCollection_State = false;
        public const string ProductCollection_StateSuffixName = "";
        public const string ProductCollection_Name = "";
        public const string ProductKeyPrefix = "EFBC2";
        public const string ProtKey = @"Add-in Express\Fill Blank Cells for Excel";
        public const string ProductBuyPage = "http://www.ixnenex.com/purchase/index.php?r1=purchase&r2=xl-fill-blank-cells&r3=about";
        public const string ProductHomePage = "http://www.ixnenex.com/excel-fill-blank-cells/index.php?r1=visitsite&r2=xl-fill-blank-cells&r3=about";
        public const string HelpFilename = "help.chm";
        /// <summary>
        /// Nothing is cached, so each read calls adxUtils.GetAssemblyDirectory again for the
        /// assembly that holds Consts.
        /// </summary>
        public static string ProductDirectory
        {
            get { return adxUtils.GetAssemblyDirectory(typeof(Consts).Assembly); }
        }
        public static string ProductHelpFilePath
        {
             // Path.Combine inserts a directory separator when ProductDirectory lacks a trailing
             // one; if HelpFilename were a rooted path, Combine would return it alone.
             get {return Path.Combine(ProductDirectory, Consts.HelpFilename);}
        }
        public const string msgErrorProtectedSheet = "";
        #endregion

        #region Product Distibutions
        public const string CompanyNameProduct = "IxneNex.com ";
        public const string CompanyName = "Add-in Express"; 
        public const string ProductName = "Fill Blank Cells for Microsoft Excel";
        public const string ProductNameShort = "Fill Blank Cells for Excel";
        public const string ProductUnInstall = @"{EF76298F-005A-4E3B-A3A8-AC02031A9439}";
        public const string SupportMailAddress = @"support@ixnenex.com";     
        /// <summary>
        /// Three placeholders in order: recipient, subject, body; values are inserted as given, so
        /// any URI escaping must happen before formatting.
        /// </summary>
        public const string SupporEmailRequestURI = @"mailto:{0}?subject={1}&body={2}";
        public const string msgTrialExpired = "Your trial period has expired.";      
        public const string ProductLicense = "license.rtf";


        /// <summary>
        /// {0} takes the product name and {1} its version.
        /// </summary>
        public const string msgNotSupportVersion = " Sorry, {0} version {1} does not support your Microsoft Office version.\n\r\n\rPlease go to ixnenex.com website to check for updates or email to support@ixnenex.com.";
        public const string msgNotSupportVersionCollection = " Sorry, Excel Add-ins Collection version {0} does not support your Microsoft Office version.\n\r\n\rPlease go to ixnenex.com website to check for updates or email to support@ixnenex.com.";

        internal static string msgAdxThreadError = "   The add-in cannot load one of its dlls. " +
            "\n   Please close Excel and try to reinstall the add-in. " +
            "\n\n   If this does not help, please contact us at: support@ixnenex.com";
        #endregion

        #region Protected View Mode
        internal static string msgProtectViewMode = "This command is not available in Protected View.";
        #endregion
    }

    #region Enums
    /// <summary>
    /// No explicit values, so TopToBottom is 0 and is also what default(ReplicateDirection)
    /// returns.
    /// </summary>
    public enum ReplicateDirection
    {
        TopToBottom,
        BottomToTop
    }

    /// <summary>
    /// Values after None follow state*3 + part + 1, with state 0 normal, 1 focused, 2 checked and
    /// part 0 left, 1 center, 2 right; FocusedNodeCenter is 1*3 + 1 + 1 = 5.
    /// </summary>
    public enum SkinParts
    {
        None = 0,
        NodeLeft = 1,
        NodeCenter = 2,
        NodeRight = 3,
        FocusedNodeLeft = 4,
        FocusedNodeCenter = 5,
        FocusedNodeRight = 6,
        CheckedNodeLeft = 7,
        CheckedNodeCenter = 8,
        CheckedNodeRight = 9
    }
    #endregion
}
