/*
 * Wraps one CultureInfo and derives culture names and keyboard data from it. The culture comes
 * from the current thread's UI culture, from a caller, or from a DataSet shaped like the one
 * GetConfig builds. Feeding GetConfig output back into the DataSet constructor rebuilds a helper
 * with the same culture name. Name, ParentCultureName and GetConfig all read the shared mCulture
 * field, while the keyboard layout members query the Windows foreground window through user32.
 */
using System;
using System.Globalization;
using System.Data;
using System.Threading;
using System.Runtime.InteropServices;

namespace CydaNia.CrossOS.I18N
{
    /// <summary>
    /// Helper class to handle locale information
    /// </summary>
    public class CultureInfoHelper
    {
        public const string DataSetName = "I18N";
        private const string TableName  = "LocaleInfo";
        private const string CultureName = "CultureName";

        /// <summary>
        /// Set by every constructor and read by Name, ParentCultureName and GetConfig; if a caller
        /// passes a null culture, those members throw NullReferenceException.
        /// </summary>
        public CultureInfo mCulture;
        [DllImport("kernel32.dll", EntryPoint = "GetSystemDefaultLCID")]
        private static extern uint GetSystemDefaultLCID();
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
        private static extern uint GetWindowThreadProcessId(IntPtr hwnd, IntPtr proccess);
        [DllImport("user32.dll", EntryPoint = "GetKeyboardLayout")]
        private static extern IntPtr GetKeyboardLayout(uint thread);
        
        
        public static int GetCurrentKeyboardLayout()
        {
            try
            {
                IntPtr hwnd = GetForegroundWindow();
                uint thread = GetWindowThreadProcessId(hwnd, IntPtr.Zero);
                // The keyboard layout handle carries the language identifier in its low 16 bits,
                // e.g. a handle of 0x04090409 masked with 0xffff gives 0x0409, which is 1033.
                int CurrentLayout = (int)GetKeyboardLayout(thread) & 0xffff;
                return CurrentLayout;
            }
            catch (System.Exception)
            {
                // Any exception from the native calls, such as user32.dll failing to load, falls
                // back to 1033.
                return (int) 1033 ;  // 1033 (English)
            }
               
        }

        
        public CultureInfoHelper()
        {
            mCulture = Thread.CurrentThread.CurrentUICulture;
        }

        public CultureInfoHelper(CultureInfo culture)
        {
            mCulture = culture;
        }

        public CultureInfoHelper(DataSet dsI18N)
        {
            // Accepts only a DataSet named I18N holding a LocaleInfo table with exactly one row;
            // zero or several rows throw. A DBNull cell fails the string cast, and an unknown
            // culture name makes CultureInfo throw.
            if (dsI18N.DataSetName == CultureInfoHelper.DataSetName 
                && null != dsI18N.Tables[CultureInfoHelper.TableName]
                && 1 == dsI18N.Tables[CultureInfoHelper.TableName].Rows.Count)
            {
                mCulture = new CultureInfo((string)(dsI18N.Tables[CultureInfoHelper.TableName].Rows[0][CultureInfoHelper.CultureName]));
            }
            else
            {
                throw new Exception("invalid config");
            }
        }

        public string Name
        {
            get
            {
                return mCulture.Name;
            }
        }

        public string ParentCultureName
        {
            get
            {
                string name = mCulture.Name;
                // Cuts at the first hyphen, so en-US gives en and zh-Hans-CN gives zh; a name
                // without a hyphen, including the empty invariant name, comes back whole.
                int index = name.IndexOf("-");
                if (-1 == index)
                {
                    // no '-'
                    return name;	
                }
                else
                {
                    return name.Substring(0, index);
                }
            }
        }

        public int  InputLocaleId
        {
            get
            {
                return CultureInfoHelper.GetCurrentKeyboardLayout();
            }
        }

        public string InputLocaleNameInLinux
        {
            get
            {
                // No branch changes this value, so the result is pc105 for every culture; the en
                // branch only reads the current keyboard layout id.
                string InputLocaleName = "pc105";
                if ("en" == ParentCultureName)
                {
                    int LangId = 0x0809;
                    LangId = InputLocaleId;
                }
                else if ("fr" == ParentCultureName)
                {
                }
                else if ("de" == ParentCultureName)
                {
                }
                else if ("es" == ParentCultureName)
                {
                }
                return InputLocaleName;
            }
        }

        public DataSet GetConfig()
        {
            // create DataSet root node
            DataSet dsI18N = new DataSet(DataSetName);
            dsI18N.Prefix = "";
            dsI18N.Namespace = "http://tempuri.org/XMLSchema.xsd";
            dsI18N.CaseSensitive = true;
            dsI18N.EnforceConstraints = true;

            // create config data table
            DataTable DtLocaleInfo = new DataTable(TableName);
            // One string column named CultureName, written as an XML element, matching what the
            // DataSet constructor reads back.
            DtLocaleInfo.Columns.Add(new DataColumn(CultureName, typeof(string), null, System.Data.MappingType.Element));
            dsI18N.Tables.Add(DtLocaleInfo);
            dsI18N.AcceptChanges();

            // set config key/values
            dsI18N.Tables[CultureInfoHelper.TableName].Rows.Add(new string[] { Name });
            // Committing leaves the single row Unchanged, so the returned DataSet carries no
            // pending changes.
            dsI18N.AcceptChanges();

            return dsI18N;
        }
    }

    




    


    /// <summary>
    /// Inside this namespace the simple name TimeZone binds to this class rather than
    /// System.TimeZone.
    /// </summary>
    public class TimeZone
    {
        public TimeZone()
        {
           
        }
    }
}
