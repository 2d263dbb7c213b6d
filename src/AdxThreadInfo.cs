/*
 * Wraps a COM licensing object and exposes its activation, registration and trial-day state to the
 * add-in. If the object cannot be created, every state value falls back to false or 0. The
 * constructor creates and initializes the object, and Dispose calls Method3 and then releases the
 * COM reference, so each instance should be disposed after use. The about and trial dialogs each
 * build a RegistratorInfo from product strings, the help path, a generated support mailto link and
 * the COM object, then show a form modally. Activate calls Method2 late-bound by name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.AddIns.Common.XL;
using AddinExpress.AddIns.Common.Windows;
using AddinExpress.AddIns.Templates;
using AdxRGFThread;
using AddinExpress.XL;

namespace AddinExpress.AddIns.xlFillBlankCells
{
    internal class AdxThreadInfo : IDisposable
    {
        /// <summary>
        /// Null when creation failed. The state properties below check for null and return false or
        /// 0 instead of throwing.
        /// </summary>
        private RGFThreadClass appObject;

        /// <summary>
        /// Returns the raw COM object, which may be null.
        /// </summary>
        internal RGFThreadClass AppObject
        {
            get { return this.appObject; }
        }

        internal string HelpString
        {
            // GetFileName leaves a bare file name unchanged, so the result is the product
            // directory joined with help.chm.
            get { return System.IO.Path.Combine(Consts.ProductDirectory, System.IO.Path.GetFileName("help.chm")); }
        }

        internal bool ActivatedVersion
        {
            get { return this.appObject != null && this.appObject.Property4; }
        }

        internal bool RegisteredVersion
        {
            get { return this.appObject != null && this.appObject.Property3; }
        }

        internal int TrialDays
        {
            // Returns 0 when there is no COM object.
            get { return (this.appObject != null) ? this.appObject.Property7 : 0; }
        }

        internal AdxThreadInfo()
        {
            // Any exception from creating the COM object is caught and shown in an error box.
            // appObject is left null so the add-in keeps running with the unlicensed defaults.
            try
            { this.appObject = new RGFThreadClass(); }
            catch
            {
                MessageBox.Show(Consts.msgAdxThreadError, "Fill Blank Cells for Microsoft Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.appObject = null;
            }
            // Method1 is called only on a successfully created object, with a registry-style path
            // and a product code string.
            if (this.appObject != null)
                this.appObject.Method1("Add-in Express\\Fill Blank Cells for Excel", "EFBC2");
        }

        /// <summary>
        /// Implemented explicitly, so callers need an IDisposable cast or a using block. Method3
        /// runs before ReleaseComObject because the object cannot be called once its reference is
        /// released.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this.appObject != null)
            {
                this.appObject.Method3();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.appObject);
            }
        }

        /// <summary>
        /// Builds a mailto link whose subject and body describe the add-in version and license
        /// suffix, the Excel product, bitness, version and service pack, and the locale settings.
        /// RegSuffixes is indexed by the activated flag, so it needs an entry for both true and
        /// false.
        /// </summary>
        internal string GenerateSupportMail()
        {
            string mailToCaption = "Sample Tools Fill Blank Cells for Microsoft Excel";
            string result = string.Empty;
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string assemblyVer = assembly.GetName().Version.ToString();
            bool activated = this.ActivatedVersion;
            string tmplMailLink = "mailto:{0}?subject={1}&body={2}";
            string supportMail = "support@sampletools.example";
            string tmplMailSubject = "{0} version {1}/{2}";
            string tmplMailBody = "{0} ({1})\n{2}{3} ({4}) {5}, {6}Locale - {7}\n{8}, User locale - {9}";

            string mailSubject = System.Uri.EscapeUriString(string.Format(tmplMailSubject, mailToCaption, assemblyVer + Consts.RegSuffixes[activated], adxExcelUtils.Application.ProductVersion));
            // "MUI Pack " is added only when Excel's install language ID differs from its UI
            // language ID.
            string mailBody = string.Format(tmplMailBody, 
                mailToCaption, 
                assemblyVer + Consts.RegSuffixes[activated], 
                adxExcelUtils.Application.ProductName,
                adxExcelUtils.Application.Is64bit ? " 64-bit" : string.Empty,
                adxExcelUtils.Application.ProductVersion, 
                adxExcelUtils.Application.ProductServicePack,
                adxExcelUtils.Application.excelApp.LanguageSettings.get_LanguageID(Office.MsoAppLanguageID.msoLanguageIDInstall) != adxExcelUtils.Application.excelApp.LanguageSettings.get_LanguageID(Office.MsoAppLanguageID.msoLanguageIDUI) ? "MUI Pack " : string.Empty,
                adxExcelUtils.Application.excelCulture.EnglishName,
                System.Environment.OSVersion.VersionString,
                new System.Globalization.CultureInfo(WinAPI.GetUserDefaultLCID()).EnglishName);

            // The subject was escaped before this formatting and the body is escaped here. The
            // mailto scheme and the ? and & separators come from the template, so they stay
            // unescaped.
            result = string.Format(tmplMailLink, supportMail, mailSubject, System.Uri.EscapeUriString(mailBody));

            return result;
        }

        internal DialogResult ShowAboutForm()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string assemblyVer = assembly.GetName().Version.ToString();
            // The assembly version fills this slot, while the trial form passes a fixed GUID
            // string in the same position.
            RegistratorInfo ri = new RegistratorInfo(
                "Sample Tools Fill Blank Cells for Microsoft Excel", this.GenerateSupportMail(),
                "http://www.sampletools.example/excel-fill-blank-cells/index.php?r1=visitsite&r2=xl-fill-blank-cells&r3=about",
                "http://www.sampletools.example/purchase/index.php?r1=purchase&r2=xl-fill-blank-cells&r3=about",
                assemblyVer,
                this.HelpString,
                this.appObject);
            AddinExpress.AddIns.Templates.aboutForm frmAB = new AddinExpress.AddIns.Templates.aboutForm(ri);
            // ShowDialog blocks until the form closes, and its result is returned to the caller.
            DialogResult R1 = frmAB.ShowDialog();
            frmAB = null;
            return R1;
        }

        /// <summary>
        /// Builds the same RegistratorInfo and shows the same about form as the parameterless
        /// overload.
        /// </summary>
        internal DialogResult ShowAboutForm(System.Windows.Forms.Control centerInControl)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string assemblyVer = assembly.GetName().Version.ToString();
            RegistratorInfo ri = new RegistratorInfo(
                "Sample Tools Fill Blank Cells for Microsoft Excel", this.GenerateSupportMail(),
                "http://www.sampletools.example/excel-fill-blank-cells/index.php?r1=visitsite&r2=xl-fill-blank-cells&r3=about",
                "http://www.sampletools.example/purchase/index.php?r1=purchase&r2=xl-fill-blank-cells&r3=about",
                assemblyVer,
                this.HelpString,
                this.appObject);
            AddinExpress.AddIns.Templates.aboutForm frmAB = new AddinExpress.AddIns.Templates.aboutForm(ri);
            DialogResult R1 = frmAB.ShowDialog();
            frmAB = null;
            return R1;
        }

        internal DialogResult ShowTrialForm()
        {
            // Same inputs as the about form, except that the version slot holds a fixed GUID
            // string.
            RegistratorInfo ri = new RegistratorInfo(
                "Sample Tools Fill Blank Cells for Microsoft Excel", this.GenerateSupportMail(),
                "http://www.sampletools.example/excel-fill-blank-cells/index.php?r1=visitsite&r2=xl-fill-blank-cells&r3=about",
                "http://www.sampletools.example/purchase/index.php?r1=purchase&r2=xl-fill-blank-cells&r3=about",
                "{EF76298F-005A-4E3B-A3A8-AC02031A9439}",
                this.HelpString,
                this.appObject);
            AddinExpress.AddIns.Templates.trialForm t = new AddinExpress.AddIns.Templates.trialForm(ri);
            DialogResult R2 = t.ShowDialog();
            t = null;
            return R2;
        }

        internal void Activate()
        {
            // Does nothing when the COM object is missing. Method2 is invoked by name through
            // InvokeMember, so a wrong name or argument list shows up only at run time.
            if (this.appObject != null)
            {
                this.appObject.GetType().InvokeMember
                    ("Method2",
                    BindingFlags.InvokeMethod,
                    null, this.appObject,
                    new object[]{
                        "Fill Blank Cells for Microsoft Excel",
                        Consts.ProductHelpFilePath,
                        "Excel"
                        });
            }
        }
    }
}
