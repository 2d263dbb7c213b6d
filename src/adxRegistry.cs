/*
 * Reads and writes per-user add-in settings under HKEY_CURRENT_USER. A first-start flag lives in a
 * Settings subkey of the path passed in. Form position, last replicate direction and on/off
 * options live under a fixed key, which is created if missing. Values are written as DWORDs, and
 * flags are stored as 1 or 0.
 */
using System;
using Microsoft.Win32;

namespace AddinExpress.AddIns.xlFillBlankCells
{
	public class adxRegistry
	{
		private RegistryKey RegKey;
		private RegistryKey RegKeyADX;

		public bool FirstStart 
		{
            // A flag is stored as the integer 1 or 0. When the value is missing, the default 1
            // reads as true.
            get { return Convert.ToBoolean(this.RegKey.GetValue("FirstStart", Convert.ToInt16(true))); }
            set { this.RegKey.SetValue("FirstStart", Convert.ToInt16(value), RegistryValueKind.DWord); }
		}

		public adxRegistry(string ARegistryPath)
		{
            // RegKey is assigned only when the given path already exists. CreateSubKey then opens
            // Settings, or creates it if absent.
            RegistryKey AddinKey = Registry.CurrentUser.OpenSubKey(ARegistryPath, true);

            if (AddinKey != null)
            {
                this.RegKey = AddinKey.CreateSubKey("Settings");
                // Closing the parent key leaves the separately returned Settings handle open.
                AddinKey.Close();
            }

            this.RegKeyADX = Registry.CurrentUser.OpenSubKey(@"Software\Add-in Express\Fill Blank Cells for Excel", true);
			if ( RegKeyADX == null)
                this.RegKeyADX = Registry.CurrentUser.CreateSubKey(@"Software\Add-in Express\Fill Blank Cells for Excel");
		}
        /// <summary>
        /// A missing value is first written as 1, so an option not yet stored reads as true and
        /// stays stored. Any stored number other than 1 reads as false, and so does a missing key.
        /// </summary>
        public bool GetBoolRegistryValue(string ValueName)
		{
			if(RegKeyADX != null)
			{
                object oTemp = RegKeyADX.GetValue(ValueName);
                if (oTemp == null)
                    RegKeyADX.SetValue(ValueName, Convert.ToInt16(true), RegistryValueKind.DWord);

				if(Convert.ToInt16(RegKeyADX.GetValue(ValueName)) == 1) return true;
				return false;
			}
			return false;
		}

        /// <summary>
        /// Returns 0 when the key or the value is missing. The stored DWORD is converted through
        /// Int16.
        /// </summary>
        public int FillBlankCellsFormX
        {
            get
            {
                if (RegKeyADX != null)
                {
                    object oTemp = RegKeyADX.GetValue("FillBlankCellsFormX");
                    if (oTemp == null)
                        return 0;
                    return Convert.ToInt16(oTemp);
                }
                return 0;
            }
            set
            {
                if (RegKeyADX != null)
                    RegKeyADX.SetValue("FillBlankCellsFormX", value, RegistryValueKind.DWord);
            }
        }

        public int FillBlankCellsFormY
        {
            get
            {
                if (RegKeyADX != null)
                {
                    object oTemp = RegKeyADX.GetValue("FillBlankCellsFormY");
                    if (oTemp == null)
                        return 0;
                    return Convert.ToInt16(oTemp);
                }
                return 0;
            }
            set
            {
                if (RegKeyADX != null)
                    RegKeyADX.SetValue("FillBlankCellsFormY", value, RegistryValueKind.DWord);
            }
        }

        public ReplicateDirection LatestReplicateDirection
        {
            get
            {
                if (RegKeyADX != null)
                {
                    object oTemp = RegKeyADX.GetValue("LatestReplicateDirection");
                    if (oTemp == null)
                        return ReplicateDirection.TopToBottom;
                    // The DWORD comes back as a boxed int, which unboxes directly to the enum. An
                    // absent value or key yields TopToBottom.
                    return (ReplicateDirection)oTemp;
                }

                return ReplicateDirection.TopToBottom;
            }
            set
            {
                if (RegKeyADX != null)
                    RegKeyADX.SetValue("LatestReplicateDirection", value, RegistryValueKind.DWord);
            }
        }
	}
}
