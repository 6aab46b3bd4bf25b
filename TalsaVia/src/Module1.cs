/*
 * Loads a D-PDU API library at run time, binds each public static delegate field whose name starts
 * with PDU to the export of that name, and wraps the calls the tester makes, passing each result
 * through check into an in-memory log that saveLogFile appends to a file. The library handle, the
 * constructed flag, g_hMod and g_hCLL are shared static state: loadLibrary must succeed before any
 * PDU field is called, and deinitPduApi takes down only what that state says exists, link first
 * and library last. eventCallback moves each response's bytes into m_responses, where readers take
 * them in arrival order.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace TalsaVia
{
    /// <summary>
    /// T_PDU_ERROR, the result of every D-PDU API function (ISO 22900-2).
    /// </summary>
    public enum E_PDU_ERROR : uint
    {
        /// <summary>
        /// check logs these by name through string concatenation; a code the library returns that
        /// is not listed here is printed as its number instead.
        /// </summary>
        PDU_STATUS_NOERROR = 0x00,
        PDU_ERR_FCT_FAILED = 0x01,
        PDU_ERR_RESERVED_1 = 0x10,
        PDU_ERR_COMM_PC_TO_VCI_FAILED = 0x11,
        PDU_ERR_PDUAPI_NOT_CONSTRUCTED = 0x20,
        PDU_ERR_SHARING_VIOLATION = 0x21,
        PDU_ERR_RESOURCE_BUSY = 0x30,
        PDU_ERR_RESOURCE_TABLE_CHANGED = 0x31,
        PDU_ERR_RESOURCE_ERROR = 0x32,
        PDU_ERR_CLL_NOT_CONNECTED = 0x40,
        PDU_ERR_CLL_NOT_STARTED = 0x41,
        PDU_ERR_INVALID_PARAMETERS = 0x50,
        PDU_ERR_INVALID_HANDLE = 0x60,
        PDU_ERR_VALUE_NOT_SUPPORTED = 0x61,
        PDU_ERR_ID_NOT_SUPPORTED = 0x62,
        PDU_ERR_COMPARAM_NOT_SUPPORTED = 0x63,
        PDU_ERR_COMPARAM_LOCKED = 0x64,
        PDU_ERR_TX_QUEUE_FULL = 0x70,
        PDU_ERR_EVENT_QUEUE_EMPTY = 0x71,
        PDU_ERR_VOLTAGE_NOT_SUPPORTED = 0x80,
        PDU_ERR_MUX_RSC_NOT_SUPPORTED = 0x81,
        PDU_ERR_CABLE_UNKNOWN = 0x82,
        PDU_ERR_NO_CABLE_DETECTED = 0x83,
        PDU_ERR_CLL_CONNECTED = 0x84,
        PDU_ERR_TEMPPARAM_NOT_ALLOWED = 0x90,
        PDU_ERR_RSC_LOCKED = 0xA0,
        PDU_ERR_RSC_LOCKED_BY_OTHER_CLL = 0xA1,
        PDU_ERR_RSC_NOT_LOCKED = 0xA2,
        PDU_ERR_MODULE_NOT_CONNECTED = 0xA3,
        PDU_ERR_API_SW_OUT_OF_DATE = 0xA4,
        PDU_ERR_MODULE_FW_OUT_OF_DATE = 0xA5,
        PDU_ERR_PIN_NOT_CONNECTED = 0xA6
    }

    /// <summary>
    /// The tests of the Performance tab.
    /// </summary>
    public enum T_PerformanceTestType
    {
        testType_SyncTest,
        testType_ASyncTest,
        testType_CyclicTest
    }

    /* D-PDU API structures, fields in the standard's order with the platform's natural alignment */
    public unsafe struct PDU_DATA_ITEM { public uint ItemType; public void* pData; }
    public unsafe struct PDU_PARAM_ITEM { public uint ItemType; public uint ComParamId; public uint ComParamDataType; public uint ComParamClass; public void* pComParamData; }
    /// <summary>
    /// pVendorModuleName is read in getModuleIds as a null-terminated string and copied before the
    /// item holding it is destroyed.
    /// </summary>
    public unsafe struct PDU_MODULE_DATA { public uint ModuleTypeId; public uint hMod; public sbyte* pVendorModuleName; public sbyte* pVendorAdditionalInfo; public uint ModuleStatus; }
    public unsafe struct PDU_MODULE_ITEM { public uint ItemType; public uint NumEntries; public PDU_MODULE_DATA* pModuleData; }
    public unsafe struct PDU_FLAG_DATA { public uint NumFlagBytes; public byte* pFlagData; }
    public unsafe struct PDU_ECU_UNIQUE_RESP_DATA { public uint UniqueRespIdentifier; public uint NumParamItems; public PDU_PARAM_ITEM* pParams; }
    public unsafe struct PDU_UNIQUE_RESP_ID_TABLE_ITEM { public uint ItemType; public uint NumEntries; public PDU_ECU_UNIQUE_RESP_DATA* pUniqueData; }
    /// <summary>
    /// eventCallback reads Timestamp for the log line and casts pData by ItemType: to
    /// PDU_RESULT_DATA, PDU_ERROR_DATA or a single uint status.
    /// </summary>
    public unsafe struct PDU_EVENT_ITEM { public uint ItemType; public uint hCoP; public void* pCoPTag; public uint Timestamp; public void* pData; }
    public unsafe struct PDU_RESULT_DATA
    {
        /// <summary>
        /// RxFlag and TimestampFlags are embedded by value, not as pointers, so the offsets of the
        /// later fields, NumDataBytes and pDataBytes included, depend on PDU_FLAG_DATA's size and
        /// padding.
        /// </summary>
        public PDU_FLAG_DATA RxFlag; public uint UniqueRespIdentifier; public uint AcceptanceId; public PDU_FLAG_DATA TimestampFlags;
        public uint TxMsgDoneTimestamp; public uint StartMsgTimestamp; public void* pExtraInfo; public uint NumDataBytes; public byte* pDataBytes;
    }
    public struct PDU_ERROR_DATA { public uint ErrorCodeId; public uint ExtraErrorInfoId; }
    public unsafe struct PDU_EXP_RESP_DATA
    {
        public uint ResponseType; public uint AcceptanceId; public uint NumMaskPatternBytes; public byte* pMaskData;
        public byte* pPatternData; public uint NumUniqueRespIds; public uint* pUniqueRespIds;
    }
    public unsafe struct PDU_COP_CTRL_DATA
    {
        /// <summary>
        /// NumSendCycles and NumReceiveCycles are signed; startComPrimitive sets both to the same
        /// cycles count.
        /// </summary>
        public uint Time; public int NumSendCycles; public int NumReceiveCycles; public uint TempParamUpdate;
        public PDU_FLAG_DATA TxFlag; public uint NumPossibleExpectedResponses; public PDU_EXP_RESP_DATA* pExpectedResponseArray;
    }

    /// <summary>
    /// Binding to the D-PDU API library: loads it, binds its functions, logs every call and
    /// collects the responses that its event callback delivers.
    /// </summary>
    public static unsafe class Module1
    {
        /// <summary>
        /// Marks g_hMod or g_hCLL as not held; deinitPduApi skips a step whose handle equals it,
        /// and ethernet passes it as hCLL to address the module rather than a link.
        /// </summary>
        public const uint PDU_HANDLE_UNDEF = 0xFFFFFFFF;
        public const uint PDU_IT_IO_UNUM32 = 0x1000;
        public const uint PDU_IT_PARAM = 0x1200;
        public const uint PDU_IT_RESULT = 0x1300;
        public const uint PDU_IT_STATUS = 0x1301;
        public const uint PDU_IT_ERROR = 0x1302;
        public const uint PDU_IT_UNIQUE_RESP_ID_TABLE = 0x1700;
        public const uint PDU_COPT_SENDRECV = 0x8004;
        public const uint PDU_OBJT_IO_CTRL = 0x8023;
        public const uint PDU_OBJT_COMPARAM = 0x8024;
        public const uint PDU_OBJT_RESOURCE = 0x8026;
        public const uint PDU_PC_UNIQUE_ID = 6;
        public const uint PDU_PT_UNUM32 = 0x105;
        /** The one ECU of the unique response id table */
        public const uint UNIQUE_RESP_ID = 1;

        /// <summary>
        /// writeLogStamp divides a nonzero timestamp by this to get seconds, e.g. 2500000 with a
        /// scale of 1000000 logs 2.500000 s.
        /// </summary>
        public static uint TimeStampScale;
        public static uint Client_ID;
        /// <summary>
        /// Both handles start undefined and are set back to undefined by deinitPduApi once their
        /// disconnect calls have been made, whatever those calls return.
        /// </summary>
        public static uint g_hMod = PDU_HANDLE_UNDEF;
        public static uint g_hCLL = PDU_HANDLE_UNDEF;
        public static T_PerformanceTestType m_performanceTestType;
        /** Response bytes of the PDU_IT_RESULT items, in the order they came */
        public static BlockingCollection<byte[]> m_responses = new BlockingCollection<byte[]>();

        /// <summary>
        /// Zero while no library is loaded; ethernet then returns false without calling into the
        /// library.
        /// </summary>
        private static IntPtr m_hLib = IntPtr.Zero;
        /// <summary>
        /// Set only when PDUConstruct returned PDU_STATUS_NOERROR, so deinitPduApi calls
        /// PDUDestruct only for an API that was constructed.
        /// </summary>
        private static bool m_constructed;
        /// <summary>
        /// log and saveLogFile both lock this builder, so a line added during a save waits and goes
        /// into the emptied builder for the next save instead of being lost.
        /// </summary>
        private static StringBuilder m_log = new StringBuilder();
        // Kept in a field while it is registered, so the collector doesn't take it from the library.
        public static readonly PDUEventCallback_t m_eventCallback = eventCallback;

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr LoadLibrary(string lpFileName);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Each delegate must match its export in calling convention and parameter order, since the
        /// raw export address is turned into the delegate without either being checked.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void PDUEventCallback_t(uint eventType, uint hMod, uint hCLL, void* pCllTag, void* pAPITag);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUConstruct_t(sbyte* OptionStr, void* pAPITag);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUDestruct_t();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUGetModuleIds_t(PDU_MODULE_ITEM** pModuleIdList);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUModule_t(uint hMod);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUGetObjectId_t(uint objectType, string shortName, uint* pObjectId);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUCreateComLogicalLink_t(uint hMod, void* pRscData, uint resourceId, void* pCllTag, uint* phCLL, PDU_FLAG_DATA* pCllCreateFlag);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDULink_t(uint hMod, uint hCLL);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUGetUniqueRespIdTable_t(uint hMod, uint hCLL, PDU_UNIQUE_RESP_ID_TABLE_ITEM** pTable);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUSetUniqueRespIdTable_t(uint hMod, uint hCLL, PDU_UNIQUE_RESP_ID_TABLE_ITEM* pTable);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDURegisterEventCallback_t(uint hMod, uint hCLL, PDUEventCallback_t callback);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUGetComParam_t(uint hMod, uint hCLL, uint paramId, PDU_PARAM_ITEM** pParamItem);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUSetComParam_t(uint hMod, uint hCLL, PDU_PARAM_ITEM* pParamItem);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUStartComPrimitive_t(uint hMod, uint hCLL, uint CoPType, uint CoPDataSize, byte* pCoPData,
                                                           PDU_COP_CTRL_DATA* pCopCtrlData, void* pCoPTag, uint* phCoP);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUGetEventItem_t(uint hMod, uint hCLL, PDU_EVENT_ITEM** pEventItem);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUDestroyItem_t(void* pItem);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate E_PDU_ERROR PDUIoCtl_t(uint hMod, uint hCLL, uint IoCtlCommandId, PDU_DATA_ITEM* pInputData, PDU_DATA_ITEM** pOutputData);

        /* The library's functions, bound by name in loadLibrary */
        public static PDUConstruct_t PDUConstruct;
        public static PDUDestruct_t PDUDestruct;
        public static PDUGetModuleIds_t PDUGetModuleIds;
        /// <summary>
        /// PDUModuleConnect and PDUModuleDisconnect share one signature type, as do the four
        /// PDULink_t fields; loadLibrary binds each by its own field name, not by its type.
        /// </summary>
        public static PDUModule_t PDUModuleConnect;
        public static PDUModule_t PDUModuleDisconnect;
        public static PDUGetObjectId_t PDUGetObjectId;
        public static PDUCreateComLogicalLink_t PDUCreateComLogicalLink;
        public static PDULink_t PDUDestroyComLogicalLink;
        public static PDUGetUniqueRespIdTable_t PDUGetUniqueRespIdTable;
        public static PDUSetUniqueRespIdTable_t PDUSetUniqueRespIdTable;
        public static PDURegisterEventCallback_t PDURegisterEventCallback;
        public static PDUGetComParam_t PDUGetComParam;
        public static PDUSetComParam_t PDUSetComParam;
        public static PDULink_t PDUConnect;
        public static PDULink_t PDUDisconnect;
        public static PDUStartComPrimitive_t PDUStartComPrimitive;
        public static PDUGetEventItem_t PDUGetEventItem;
        public static PDUDestroyItem_t PDUDestroyItem;
        public static PDUIoCtl_t PDUIoCtl;

        /// <summary>
        /// Adds a line to the log that saveLogFile writes.
        /// </summary>
        public static void log(string text)
        {
            // Each line is prefixed with the local time to the millisecond, e.g. 14:03:07.125
            // followed by the text.
            lock (m_log) m_log.AppendLine(DateTime.Now.ToString("HH:mm:ss.fff ") + text);
        }

        /// <summary>
        /// Logs an error and shows it on the Log tab.
        /// </summary>
        public static void error(string text)
        {
            log("ERROR " + text);
            // The text goes to Form1 as a null-terminated byte string in the default code page;
            // the array is pinned only inside fixed, so the pointer is valid only for that call.
            byte[] message = Encoding.Default.GetBytes(text + "\0");
            fixed (byte* pMessage = message) Form1.AddErrorText((sbyte*)pMessage);
        }

        /// <summary>
        /// Logs the result of an API call, and shows it on the Log tab when it failed.
        /// </summary>
        public static E_PDU_ERROR check(string call, E_PDU_ERROR result)
        {
            // Successes go only to the log; failures also reach the Log tab through error. The
            // result is returned unchanged so callers can compare it in the same expression.
            if (result == E_PDU_ERROR.PDU_STATUS_NOERROR) log(call + ": " + result);
            else error(call + " failed: " + result);
            return result;
        }

        /// <summary>
        /// Adds a time stamp line; timestamp is in 1/TimeStampScale s, 0 stands for now.
        /// </summary>
        public static void writeLogStamp(uint hMod, uint hCLL, long timestamp)
        {
            // A timestamp of 0 is replaced by the local seconds since midnight, e.g. 09:30:00
            // gives 34200.000000 s; the cast to double avoids integer division.
            double seconds = timestamp != 0 ? (double)timestamp / TimeStampScale : (DateTime.Now - DateTime.Today).TotalSeconds;
            log(string.Format("TimeStamp hMod={0} hCLL={1}: {2:0.000000} s", hMod, hCLL, seconds));
        }

        /// <summary>
        /// Appends the log to TalsaVia.log beside the program and empties it.
        /// </summary>
        public static void saveLogFile()
        {
            lock (m_log)
            {
                // AppendAllText adds to any earlier content of the file, and clearing inside the
                // same lock writes each line once.
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TalsaVia.log"), m_log.ToString());
                m_log.Clear();
            }
        }

        /// <summary>
        /// Loads the D-PDU API library and binds each PDU function field to its export of that name.
        /// </summary>
        public static E_PDU_ERROR loadLibrary(string path)
        {
            m_hLib = LoadLibrary(path);
            if (m_hLib == IntPtr.Zero)
            {
                error("LoadLibrary(" + path + ") failed: no D-PDU API library");
                return E_PDU_ERROR.PDU_ERR_FCT_FAILED;
            }
            foreach (FieldInfo function in typeof(Module1).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Skips constants such as PDU_HANDLE_UNDEF, which share the PDU prefix but are not
                // delegates, and fields such as m_eventCallback; any new public static delegate
                // field named PDU-something becomes a required export.
                if (!function.Name.StartsWith("PDU") || !typeof(Delegate).IsAssignableFrom(function.FieldType)) continue;
                IntPtr address = GetProcAddress(m_hLib, function.Name);
                if (address == IntPtr.Zero)
                {
                    error(path + " has no " + function.Name + ": no D-PDU API library");
                    // One missing export fails the whole load, and deinitPduApi frees the library
                    // again along with anything else its state shows.
                    deinitPduApi();
                    return E_PDU_ERROR.PDU_ERR_FCT_FAILED;
                }
                // A delegate of the field's own type is built around the export address, so the
                // field's signature decides how arguments are passed.
                function.SetValue(null, Marshal.GetDelegateForFunctionPointer(address, function.FieldType));
            }
            log("LoadLibrary(" + path + ")");
            return E_PDU_ERROR.PDU_STATUS_NOERROR;
        }

        public static E_PDU_ERROR construct()
        {
            E_PDU_ERROR result = check("PDUConstruct", PDUConstruct(null, null));
            m_constructed = result == E_PDU_ERROR.PDU_STATUS_NOERROR;
            return result;
        }

        /// <summary>
        /// Lists the modules of the constructed API: their vendor module names and handles.
        /// </summary>
        public static E_PDU_ERROR getModuleIds(out string[] names, out uint[] handles)
        {
            PDU_MODULE_ITEM* pModules = null;
            E_PDU_ERROR result = check("PDUGetModuleIds", PDUGetModuleIds(&pModules));
            // On failure pModules may not be set, so the count becomes 0 and both out arrays are
            // empty instead of reading through the pointer.
            uint count = result == E_PDU_ERROR.PDU_STATUS_NOERROR ? pModules->NumEntries : 0;

            names = new string[count];
            handles = new uint[count];
            for (int i = 0; i < count; i++)
            {
                // Names and handles are copied into managed objects here because the item and the
                // data it points at are given back to the library at PDUDestroyItem below.
                names[i] = new string(pModules->pModuleData[i].pVendorModuleName);
                handles[i] = pModules->pModuleData[i].hMod;
            }
            if (pModules != null) PDUDestroyItem(pModules);
            return result;
        }

        public static E_PDU_ERROR getObjectId(uint objectType, string shortName, uint* pObjectId)
        {
            return check("PDUGetObjectId(" + shortName + ")", PDUGetObjectId(objectType, shortName, pObjectId));
        }

        /// <summary>
        /// Sets a table of one ECU whose UNUM32 ComParams paramIds hold values.
        /// </summary>
        public static E_PDU_ERROR setUniqueRespIdTable(uint hCLL, uint[] paramIds, uint[] values)
        {
            // The items, the ECU entry and the table all live on this stack frame, so they stay
            // valid only until this method returns; each paramIds[i] takes values[i], so values
            // must be at least as long as paramIds.
            PDU_PARAM_ITEM* pParams = stackalloc PDU_PARAM_ITEM[paramIds.Length];
            PDU_ECU_UNIQUE_RESP_DATA ecu;
            PDU_UNIQUE_RESP_ID_TABLE_ITEM table;

            // Pins values so that the pComParamData pointers into it cannot move while the library
            // reads them during PDUSetUniqueRespIdTable.
            fixed (uint* pValues = values)
            {
                for (int i = 0; i < paramIds.Length; i++)
                {
                    pParams[i].ItemType = PDU_IT_PARAM;
                    pParams[i].ComParamId = paramIds[i];
                    pParams[i].ComParamDataType = PDU_PT_UNUM32;
                    pParams[i].ComParamClass = PDU_PC_UNIQUE_ID;
                    pParams[i].pComParamData = &pValues[i];
                }
                // The single ECU entry carries UNIQUE_RESP_ID, the id that startComPrimitive later
                // lists as its only expected response.
                ecu.UniqueRespIdentifier = UNIQUE_RESP_ID;
                ecu.NumParamItems = (uint)paramIds.Length;
                ecu.pParams = pParams;
                table.ItemType = PDU_IT_UNIQUE_RESP_ID_TABLE;
                table.NumEntries = 1;
                table.pUniqueData = &ecu;
                return check("PDUSetUniqueRespIdTable", PDUSetUniqueRespIdTable(g_hMod, hCLL, &table));
            }
        }

        /// <summary>
        /// Starts a PDU_COPT_SENDRECV ComPrimitive that sends request cycles times and expects as many
        /// positive responses of the ECU.
        /// </summary>
        public static E_PDU_ERROR startComPrimitive(byte[] request, int cycles)
        {
            // uniqueRespId and hCoP are locals whose addresses go to the library; hCoP receives
            // the ComPrimitive's handle but is not returned.
            uint uniqueRespId = UNIQUE_RESP_ID, hCoP;
            // new zero-fills both structs, so every field not set below, such as Time,
            // TempParamUpdate and TxFlag, is 0 or null.
            PDU_EXP_RESP_DATA expected = new PDU_EXP_RESP_DATA();
            PDU_COP_CTRL_DATA control = new PDU_COP_CTRL_DATA();

            // No mask and pattern bytes: every positive response of the ECU is accepted.
            expected.NumUniqueRespIds = 1;
            expected.pUniqueRespIds = &uniqueRespId;
            // Send and receive counts are equal, e.g. cycles 3 sends the request 3 times and
            // expects 3 responses.
            control.NumSendCycles = cycles;
            control.NumReceiveCycles = cycles;
            control.NumPossibleExpectedResponses = 1;
            control.pExpectedResponseArray = &expected;
            // request is pinned only for the call; its length is passed separately as CoPDataSize.
            fixed (byte* pRequest = request)
            {
                return check("PDUStartComPrimitive", PDUStartComPrimitive(g_hMod, g_hCLL, PDU_COPT_SENDRECV, (uint)request.Length,
                                                                          pRequest, &control, null, &hCoP));
            }
        }

        /// <summary>
        /// Reads and frees every event item of the link: a result's bytes go to m_responses, an error
        /// to the Log tab.
        /// </summary>
        private static void eventCallback(uint eventType, uint hMod, uint hCLL, void* pCllTag, void* pAPITag)
        {
            PDU_EVENT_ITEM* pItem;

            // Drains the queue: the loop ends at the first status other than PDU_STATUS_NOERROR,
            // such as an empty event queue, so one callback may handle several items.
            while (PDUGetEventItem(hMod, hCLL, &pItem) == E_PDU_ERROR.PDU_STATUS_NOERROR)
            {
                writeLogStamp(hMod, hCLL, pItem->Timestamp);
                if (pItem->ItemType == PDU_IT_RESULT)
                {
                    PDU_RESULT_DATA* pResult = (PDU_RESULT_DATA*)pItem->pData;
                    // The bytes are copied into a managed array before PDUDestroyItem frees the
                    // item; a NumDataBytes of 0 yields an empty array, which is still added.
                    byte[] response = new byte[pResult->NumDataBytes];
                    Marshal.Copy((IntPtr)pResult->pDataBytes, response, 0, response.Length);
                    log("Result " + BitConverter.ToString(response));
                    // Add does not block, as the collection has no bound; readers Take from
                    // m_responses in arrival order.
                    m_responses.Add(response);
                }
                else if (pItem->ItemType == PDU_IT_ERROR)
                {
                    // X3 pads the code to three hex digits, e.g. 0xA5 is shown as 0x0A5.
                    error(string.Format("Error event 0x{0:X3} on link {1}", ((PDU_ERROR_DATA*)pItem->pData)->ErrorCodeId, hCLL));
                }
                else if (pItem->ItemType == PDU_IT_STATUS)
                {
                    // A status item's data is read as a single uint; any item type other than
                    // result, error or status is only timestamped and freed.
                    log(string.Format("Status 0x{0:X4} of ComPrimitive {1}", *(uint*)pItem->pData, pItem->hCoP));
                }
                PDUDestroyItem(pItem);
            }
        }

        /// <summary>
        /// Sends the IOCTL PDU_IOCTL_SET_ETH_SWITCH_STATE with state (0 off, 1 on) to the module.
        /// </summary>
        public static bool ethernet(uint state)
        {
            uint ioCtlId;
            PDU_DATA_ITEM input;
            PDU_DATA_ITEM* pOutput = null;

            if (m_hLib == IntPtr.Zero) return false;
            input.ItemType = PDU_IT_IO_UNUM32;
            // The input item points at the state parameter itself, a local of this call.
            input.pData = &state;
            // && short-circuits: PDUIoCtl runs only when the IOCTL's object id was found, and it
            // is addressed to the module with PDU_HANDLE_UNDEF in place of a link.
            bool done = getObjectId(PDU_OBJT_IO_CTRL, "PDU_IOCTL_SET_ETH_SWITCH_STATE", &ioCtlId) == E_PDU_ERROR.PDU_STATUS_NOERROR &&
                        check("PDUIoCtl(ETH_SWITCH_STATE=" + state + ")", PDUIoCtl(g_hMod, PDU_HANDLE_UNDEF, ioCtlId, &input, &pOutput)) == E_PDU_ERROR.PDU_STATUS_NOERROR;
            // An output item, if the library returned one, is given back even when the call
            // failed.
            if (pOutput != null) PDUDestroyItem(pOutput);
            return done;
        }

        /// <summary>
        /// Takes down whatever exists: the link, the module connection, the API and the library.
        /// report, when given, gets each step's result with its progress code 16 to 20.
        /// </summary>
        public static void deinitPduApi(Func<E_PDU_ERROR, int, bool> report = null)
        {
            // Without a report the steps still run; report's bool return is ignored, so it cannot
            // stop the sequence.
            report = report ?? ((result, step) => true);
            // The link is disconnected and destroyed before its module is disconnected, and the
            // API is destructed before its library is unloaded.
            if (g_hCLL != PDU_HANDLE_UNDEF)
            {
                report(check("PDUDisconnect", PDUDisconnect(g_hMod, g_hCLL)), 16);
                report(check("PDUDestroyComLogicalLink", PDUDestroyComLogicalLink(g_hMod, g_hCLL)), 17);
                // The handle is cleared whatever the two calls returned, so a second deinitPduApi
                // does not repeat them.
                g_hCLL = PDU_HANDLE_UNDEF;
            }
            if (g_hMod != PDU_HANDLE_UNDEF)
            {
                report(check("PDUModuleDisconnect", PDUModuleDisconnect(g_hMod)), 18);
                g_hMod = PDU_HANDLE_UNDEF;
            }
            if (m_constructed)
            {
                report(check("PDUDestruct", PDUDestruct()), 19);
                m_constructed = false;
            }
            if (m_hLib != IntPtr.Zero)
            {
                // FreeLibrary's bool is mapped to PDU_STATUS_NOERROR or PDU_ERR_FCT_FAILED so
                // report gets an E_PDU_ERROR like every other step; it does not pass through
                // check, so a failure here is not shown on the Log tab.
                report(FreeLibrary(m_hLib) ? E_PDU_ERROR.PDU_STATUS_NOERROR : E_PDU_ERROR.PDU_ERR_FCT_FAILED, 20);
                log("FreeLibrary");
                m_hLib = IntPtr.Zero;
            }
        }
    }
}
