/*
 * Saves every clipboard format except enhanced metafile into a static dictionary, and later writes
 * them back to the clipboard as one new data object. This lets work that uses the clipboard run
 * without losing what the user had copied. Save must run before Restore. Save first clears earlier
 * data, and Restore clears the dictionary in its finally block whether or not writing succeeded.
 * Each failing step is logged and skipped rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AddinExpress.XL;

namespace AddinExpress.AddIns.xlFillBlankCells
{
    internal static class ClipboardDataSaver
    {
        /// <summary>
        /// Shared by Save and Restore, keyed by format name, so each format is kept at most once.
        /// </summary>
        static Dictionary<string, object> clipboardData = new Dictionary<string, object>();

        internal static void Save()
        {
            clipboardData.Clear();

            IDataObject dataObject = null;

            try
            { dataObject = Clipboard.GetDataObject(); }
            catch (Exception e)
            { Log.AddException(" #### ClipboardDataSaver.SaveClipboardData() GetDataObject", e.Message); }

            if (dataObject != null)
            {
                string[] formats = null;

                try
                { formats = dataObject.GetFormats(); }
                catch (Exception e)
                { Log.AddException(" #### ClipboardDataSaver.SaveClipboardData() GetFormats", e.Message); }
                if (formats != null)
                {
                    foreach (string format in formats)
                    {
                        try
                        {
                            // Enhanced metafile data is skipped, so that format is not put back by
                            // Restore.
                            if (format == DataFormats.EnhancedMetafile)
                                continue;
                            if (dataObject.GetDataPresent(format))
                            {
                                // If GetFormats lists the same name twice, Add throws; the
                                // exception is logged and only that entry is skipped.
                                clipboardData.Add(format, dataObject.GetData(format));
                            }
                        }
                        catch (Exception e)
                        { Log.AddException(" #### ClipboardDataSaver.SaveClipboardData() GetData", e.Message); }
                    }
                }
            }
        }

        internal static void Restore()
        {
            try
            {
                // One new DataObject collects all saved formats so they reach the clipboard in a
                // single SetDataObject call.
                DataObject dataObject = new DataObject();

                if (dataObject != null)
                {
                    try
                    {
                        // If SetData fails, the remaining formats are skipped, but the formats
                        // already added are still placed on the clipboard.
                        foreach (string format in clipboardData.Keys)
                        {
                            dataObject.SetData(format, clipboardData[format]);
                        }
                    }
                    catch (Exception e)
                    { Log.AddException(" #### ClipboardDataSaver.RestoreClipboardData() SetData", e.Message); }
                }

                // Runs even when nothing was saved, in which case an empty data object is set.
                Clipboard.SetDataObject(dataObject);
            }
            catch (Exception e)
            { Log.AddException(" #### ClipboardDataSaver.RestoreClipboardData()", e.Message); }
            finally
            { clipboardData.Clear(); }
        }
    }
}
