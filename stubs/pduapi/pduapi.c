/* Stand-in for a D-PDU API library (ISO 22900-2), the native DLL of a vehicle interface's maker,
 * so that the tester's own code runs without a device. It holds three modules (VAS6154, J2534 and
 * Vector families) and one ECU that answers each request with a positive response: the first byte
 * plus 0x40, then the request's other bytes. Only the functions that the tester calls, with the
 * names, values and layouts of shared/pdu-api.md; built with gcc into PDUAPI_STANDIN.dll. */
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef unsigned char UNUM8;
typedef unsigned int UNUM32;
typedef int SNUM32;
typedef char CHAR8;
typedef UNUM32 T_PDU_ERROR;

#define PDU_HANDLE_UNDEF 0xFFFFFFFF
#define PDU_ID_UNDEF 0xFFFFFFFE

enum {
    PDU_STATUS_NOERROR = 0x00, PDU_ERR_PDUAPI_NOT_CONSTRUCTED = 0x20, PDU_ERR_SHARING_VIOLATION = 0x21,
    PDU_ERR_RESOURCE_BUSY = 0x30, PDU_ERR_CLL_NOT_CONNECTED = 0x40, PDU_ERR_INVALID_PARAMETERS = 0x50,
    PDU_ERR_INVALID_HANDLE = 0x60, PDU_ERR_VALUE_NOT_SUPPORTED = 0x61, PDU_ERR_ID_NOT_SUPPORTED = 0x62,
    PDU_ERR_COMPARAM_NOT_SUPPORTED = 0x63, PDU_ERR_EVENT_QUEUE_EMPTY = 0x71, PDU_ERR_CLL_CONNECTED = 0x84,
    PDU_ERR_MODULE_NOT_CONNECTED = 0xA3
};
enum {
    PDU_IT_IO_UNUM32 = 0x1000, PDU_IT_PARAM = 0x1200, PDU_IT_RESULT = 0x1300, PDU_IT_STATUS = 0x1301,
    PDU_IT_MODULE_ID = 0x1600, PDU_IT_UNIQUE_RESP_ID_TABLE = 0x1700
};
enum { PDU_COPT_SENDRECV = 0x8004 };
enum { PDU_OBJT_IO_CTRL = 0x8023, PDU_OBJT_COMPARAM = 0x8024, PDU_OBJT_RESOURCE = 0x8026 };
enum { PDU_COPST_FINISHED = 0x8012, PDU_MODST_READY = 0x8060, PDU_MODST_AVAIL = 0x8063 };
enum { PDU_EVT_DATA_AVAILABLE = 0x0801 };
enum { PDU_PC_BUSTYPE = 5, PDU_PC_UNIQUE_ID = 6, PDU_PT_UNUM32 = 0x105 };

typedef struct { UNUM32 ItemType; } PDU_ITEM;
typedef struct { UNUM32 ItemType; void *pData; } PDU_DATA_ITEM;
typedef struct { UNUM32 ItemType; UNUM32 ComParamId; UNUM32 ComParamDataType; UNUM32 ComParamClass; void *pComParamData; } PDU_PARAM_ITEM;
typedef struct { UNUM32 ModuleTypeId; UNUM32 hMod; CHAR8 *pVendorModuleName; CHAR8 *pVendorAdditionalInfo; UNUM32 ModuleStatus; } PDU_MODULE_DATA;
typedef struct { UNUM32 ItemType; UNUM32 NumEntries; PDU_MODULE_DATA *pModuleData; } PDU_MODULE_ITEM;
typedef struct { UNUM32 NumFlagBytes; UNUM8 *pFlagData; } PDU_FLAG_DATA;
typedef struct { UNUM32 UniqueRespIdentifier; UNUM32 NumParamItems; PDU_PARAM_ITEM *pParams; } PDU_ECU_UNIQUE_RESP_DATA;
typedef struct { UNUM32 ItemType; UNUM32 NumEntries; PDU_ECU_UNIQUE_RESP_DATA *pUniqueData; } PDU_UNIQUE_RESP_ID_TABLE_ITEM;
typedef struct { UNUM32 ItemType; UNUM32 hCoP; void *pCoPTag; UNUM32 Timestamp; void *pData; } PDU_EVENT_ITEM;
typedef struct {
    PDU_FLAG_DATA RxFlag; UNUM32 UniqueRespIdentifier; UNUM32 AcceptanceId; PDU_FLAG_DATA TimestampFlags;
    UNUM32 TxMsgDoneTimestamp; UNUM32 StartMsgTimestamp; void *pExtraInfo; UNUM32 NumDataBytes; UNUM8 *pDataBytes;
} PDU_RESULT_DATA;
typedef struct {
    UNUM32 Time; SNUM32 NumSendCycles; SNUM32 NumReceiveCycles; UNUM32 TempParamUpdate; PDU_FLAG_DATA TxFlag;
    UNUM32 NumPossibleExpectedResponses; void *pExpectedResponseArray;
} PDU_COP_CTRL_DATA;
typedef void (*CALLBACKFNC)(UNUM32 eventType, UNUM32 hMod, UNUM32 hCLL, void *pCllTag, void *pAPITag);

/* Every item handed out is one malloc'ed block that starts with the item, so PDUDestroyItem frees it whole. */
typedef struct EVENT {
    PDU_EVENT_ITEM item;
    PDU_RESULT_DATA result;
    UNUM32 status;
    struct EVENT *next;
    UNUM8 bytes[];
} EVENT;

#define NUM_MODULES 3
#define NUM_LINKS 8
#define NUM_COMPARAMS 4
#define COMPARAM_BASE 0x100
#define IOCTL_ETH_SWITCH 0x200

static const char *resources[] = {
    "VAS6154_UDS_CAN1_HS_OBD6_14", "VAS6154_KWP2000_CAN1_HS_OBD6_14", "VAS6154_RAWCAN_CAN1_HS_OBD6_14",
    "VAS6154_UDS_CAN2_LS_OBD8_9", "VAS6154_KWP2000_CAN2_LS_OBD8_9", "VAS6154_RAWCAN_CAN2_LS_OBD8_9",
    "J2534_UDS_CAN1_HS_OBD6_14", "J2534_KWP2000_CAN1_HS_OBD6_14", "J2534_RAWCAN_CAN1_HS_OBD6_14",
    "VECTOR_UDS_CAN1_HS_OBD6_14", "VECTOR_KWP2000_CAN1_HS_OBD6_14", "VECTOR_RAWCAN_CAN1_HS_OBD6_14"
};
#define NUM_RESOURCES (sizeof resources / sizeof *resources)
static const char *comparams[NUM_COMPARAMS] = { "CP_CanPhysReqId", "CP_CanRespUUDTId", "CP_CanRespUSDTId", "CP_Baudrate" };
static const UNUM32 comparamDefaults[NUM_COMPARAMS] = { 0x7E0, 0x7E8, 0x7E8, 500000 };
static CHAR8 *moduleNames[NUM_MODULES] = { "Stand-in VAS6154", "Stand-in J2534", "Stand-in Vector" };

typedef struct {
    int used, online;
    UNUM32 hMod;
    UNUM32 comparams[NUM_COMPARAMS];
    PDU_UNIQUE_RESP_ID_TABLE_ITEM *table;
    CALLBACKFNC callback;
    void *tag;
    EVENT *first, *last;
} LINK;

static int constructed;
static void *apiTag;
static int moduleConnected[NUM_MODULES + 1];
static UNUM32 ethSwitchState[NUM_MODULES + 1];
static LINK links[NUM_LINKS];
static UNUM32 lastCoP;

static UNUM32 now_us(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (UNUM32)(t.tv_sec * 1000000ULL + t.tv_nsec / 1000);
}

/* A deep copy of a table of UNUM32 ComParams, in one block: item, entries, params, values. */
static PDU_UNIQUE_RESP_ID_TABLE_ITEM *copyTable(const PDU_UNIQUE_RESP_ID_TABLE_ITEM *src)
{
    UNUM32 e, p, numParams = 0;
    for (e = 0; src && e < src->NumEntries; e++) numParams += src->pUniqueData[e].NumParamItems;
    PDU_UNIQUE_RESP_ID_TABLE_ITEM *table = calloc(1, sizeof *table + (src ? src->NumEntries : 0) * sizeof(PDU_ECU_UNIQUE_RESP_DATA)
                                                     + numParams * (sizeof(PDU_PARAM_ITEM) + sizeof(UNUM32)));
    PDU_ECU_UNIQUE_RESP_DATA *entry = (PDU_ECU_UNIQUE_RESP_DATA *)(table + 1);
    PDU_PARAM_ITEM *param = (PDU_PARAM_ITEM *)(entry + (src ? src->NumEntries : 0));
    UNUM32 *value = (UNUM32 *)(param + numParams);

    table->ItemType = PDU_IT_UNIQUE_RESP_ID_TABLE;
    table->NumEntries = src ? src->NumEntries : 0;
    table->pUniqueData = entry;
    for (e = 0; e < table->NumEntries; e++, entry++) {
        *entry = src->pUniqueData[e];
        entry->pParams = param;
        for (p = 0; p < entry->NumParamItems; p++, param++, value++) {
            *param = src->pUniqueData[e].pParams[p];
            *value = *(UNUM32 *)param->pComParamData;
            param->pComParamData = value;
        }
    }
    return table;
}

static void clearLink(LINK *link)
{
    while (link->first) {
        EVENT *next = link->first->next;
        free(link->first);
        link->first = next;
    }
    free(link->table);
    memset(link, 0, sizeof *link);
}

static T_PDU_ERROR checkModule(UNUM32 hMod)
{
    if (!constructed) return PDU_ERR_PDUAPI_NOT_CONSTRUCTED;
    if (hMod < 1 || hMod > NUM_MODULES) return PDU_ERR_INVALID_HANDLE;
    return moduleConnected[hMod] ? PDU_STATUS_NOERROR : PDU_ERR_MODULE_NOT_CONNECTED;
}

/* The link hCLL of module hMod, or NULL with the error in *error. */
static LINK *findLink(UNUM32 hMod, UNUM32 hCLL, T_PDU_ERROR *error)
{
    *error = checkModule(hMod);
    if (*error != PDU_STATUS_NOERROR) return NULL;
    if (hCLL < 1 || hCLL > NUM_LINKS || !links[hCLL - 1].used || links[hCLL - 1].hMod != hMod) {
        *error = PDU_ERR_INVALID_HANDLE;
        return NULL;
    }
    return &links[hCLL - 1];
}

static int comparamIndex(UNUM32 paramId)
{
    return paramId >= COMPARAM_BASE && paramId < COMPARAM_BASE + NUM_COMPARAMS ? (int)(paramId - COMPARAM_BASE) : -1;
}

static void queueEvent(LINK *link, UNUM32 itemType, UNUM32 hCoP, void *pCoPTag, const UNUM8 *bytes, UNUM32 size)
{
    EVENT *event = calloc(1, sizeof *event + size);
    event->item.ItemType = itemType;
    event->item.hCoP = hCoP;
    event->item.pCoPTag = pCoPTag;
    event->item.Timestamp = now_us();
    if (itemType == PDU_IT_RESULT) {
        event->item.pData = &event->result;
        event->result.UniqueRespIdentifier = link->table && link->table->NumEntries ? link->table->pUniqueData[0].UniqueRespIdentifier : PDU_ID_UNDEF;
        event->result.AcceptanceId = 1;
        event->result.TxMsgDoneTimestamp = event->result.StartMsgTimestamp = event->item.Timestamp;
        event->result.NumDataBytes = size;
        event->result.pDataBytes = event->bytes;
        memcpy(event->bytes, bytes, size);
    } else {
        event->status = PDU_COPST_FINISHED;
        event->item.pData = &event->status;
    }
    if (link->last) link->last->next = event;
    else link->first = event;
    link->last = event;
}

T_PDU_ERROR PDUConstruct(CHAR8 *OptionStr, void *pAPITag)
{
    if (constructed) return PDU_ERR_SHARING_VIOLATION;
    constructed = 1;
    apiTag = pAPITag;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUDestruct(void)
{
    int i;
    if (!constructed) return PDU_ERR_PDUAPI_NOT_CONSTRUCTED;
    for (i = 0; i < NUM_LINKS; i++) clearLink(&links[i]);
    memset(moduleConnected, 0, sizeof moduleConnected);
    memset(ethSwitchState, 0, sizeof ethSwitchState);
    constructed = 0;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUGetModuleIds(PDU_MODULE_ITEM **pModuleIdList)
{
    UNUM32 i;
    if (!constructed) return PDU_ERR_PDUAPI_NOT_CONSTRUCTED;
    if (!pModuleIdList) return PDU_ERR_INVALID_PARAMETERS;
    PDU_MODULE_ITEM *item = calloc(1, sizeof *item + NUM_MODULES * sizeof(PDU_MODULE_DATA));
    item->ItemType = PDU_IT_MODULE_ID;
    item->NumEntries = NUM_MODULES;
    item->pModuleData = (PDU_MODULE_DATA *)(item + 1);
    for (i = 0; i < NUM_MODULES; i++) {
        item->pModuleData[i].ModuleTypeId = i + 1;
        item->pModuleData[i].hMod = i + 1;
        item->pModuleData[i].pVendorModuleName = moduleNames[i];
        item->pModuleData[i].pVendorAdditionalInfo = "";
        item->pModuleData[i].ModuleStatus = moduleConnected[i + 1] ? PDU_MODST_READY : PDU_MODST_AVAIL;
    }
    *pModuleIdList = item;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUModuleConnect(UNUM32 hMod)
{
    T_PDU_ERROR error = checkModule(hMod);
    if (error != PDU_STATUS_NOERROR && error != PDU_ERR_MODULE_NOT_CONNECTED) return error;
    moduleConnected[hMod] = 1;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUModuleDisconnect(UNUM32 hMod)
{
    int i;
    T_PDU_ERROR error = checkModule(hMod);
    if (error != PDU_STATUS_NOERROR) return error;
    for (i = 0; i < NUM_LINKS; i++)
        if (links[i].used && links[i].hMod == hMod) clearLink(&links[i]);
    moduleConnected[hMod] = 0;
    ethSwitchState[hMod] = 0;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUGetObjectId(UNUM32 objectType, CHAR8 *shortName, UNUM32 *pObjectId)
{
    UNUM32 i;
    if (!constructed) return PDU_ERR_PDUAPI_NOT_CONSTRUCTED;
    if (!shortName || !pObjectId) return PDU_ERR_INVALID_PARAMETERS;
    *pObjectId = PDU_ID_UNDEF;
    for (i = 0; objectType == PDU_OBJT_RESOURCE && i < NUM_RESOURCES; i++)
        if (!strcmp(shortName, resources[i])) *pObjectId = i + 1;
    for (i = 0; objectType == PDU_OBJT_COMPARAM && i < NUM_COMPARAMS; i++)
        if (!strcmp(shortName, comparams[i])) *pObjectId = COMPARAM_BASE + i;
    if (objectType == PDU_OBJT_IO_CTRL && !strcmp(shortName, "PDU_IOCTL_SET_ETH_SWITCH_STATE")) *pObjectId = IOCTL_ETH_SWITCH;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUCreateComLogicalLink(UNUM32 hMod, void *pRscData, UNUM32 resourceId, void *pCllTag, UNUM32 *phCLL, PDU_FLAG_DATA *pCllCreateFlag)
{
    int i;
    T_PDU_ERROR error = checkModule(hMod);
    if (error != PDU_STATUS_NOERROR) return error;
    if (!phCLL || resourceId < 1 || resourceId > NUM_RESOURCES) return PDU_ERR_INVALID_PARAMETERS;
    for (i = 0; i < NUM_LINKS && links[i].used; i++);
    if (i == NUM_LINKS) return PDU_ERR_RESOURCE_BUSY;
    links[i].used = 1;
    links[i].hMod = hMod;
    links[i].tag = pCllTag;
    memcpy(links[i].comparams, comparamDefaults, sizeof comparamDefaults);
    *phCLL = i + 1;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUDestroyComLogicalLink(UNUM32 hMod, UNUM32 hCLL)
{
    T_PDU_ERROR error;
    LINK *link = findLink(hMod, hCLL, &error);
    if (link) clearLink(link);
    return error;
}

T_PDU_ERROR PDUGetUniqueRespIdTable(UNUM32 hMod, UNUM32 hCLL, PDU_UNIQUE_RESP_ID_TABLE_ITEM **pTable)
{
    T_PDU_ERROR error;
    LINK *link = findLink(hMod, hCLL, &error);
    if (!link) return error;
    if (!pTable) return PDU_ERR_INVALID_PARAMETERS;
    *pTable = copyTable(link->table);
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUSetUniqueRespIdTable(UNUM32 hMod, UNUM32 hCLL, PDU_UNIQUE_RESP_ID_TABLE_ITEM *pTable)
{
    UNUM32 e, p;
    T_PDU_ERROR error;
    LINK *link = findLink(hMod, hCLL, &error);
    if (!link) return error;
    if (!pTable || pTable->ItemType != PDU_IT_UNIQUE_RESP_ID_TABLE) return PDU_ERR_INVALID_PARAMETERS;
    for (e = 0; e < pTable->NumEntries; e++)
        for (p = 0; p < pTable->pUniqueData[e].NumParamItems; p++)
            if (comparamIndex(pTable->pUniqueData[e].pParams[p].ComParamId) < 0 || !pTable->pUniqueData[e].pParams[p].pComParamData)
                return PDU_ERR_COMPARAM_NOT_SUPPORTED;
    free(link->table);
    link->table = copyTable(pTable);
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDURegisterEventCallback(UNUM32 hMod, UNUM32 hCLL, CALLBACKFNC EventCallbackFunction)
{
    T_PDU_ERROR error;
    LINK *link = findLink(hMod, hCLL, &error);
    if (link) link->callback = EventCallbackFunction;
    return error;
}

T_PDU_ERROR PDUGetComParam(UNUM32 hMod, UNUM32 hCLL, UNUM32 paramId, PDU_PARAM_ITEM **pParamItem)
{
    T_PDU_ERROR error;
    LINK *link = findLink(hMod, hCLL, &error);
    int index = comparamIndex(paramId);
    if (!link) return error;
    if (!pParamItem) return PDU_ERR_INVALID_PARAMETERS;
    if (index < 0) return PDU_ERR_COMPARAM_NOT_SUPPORTED;
    PDU_PARAM_ITEM *item = calloc(1, sizeof *item + sizeof(UNUM32));
    item->ItemType = PDU_IT_PARAM;
    item->ComParamId = paramId;
    item->ComParamDataType = PDU_PT_UNUM32;
    item->ComParamClass = paramId == COMPARAM_BASE + 3 ? PDU_PC_BUSTYPE : PDU_PC_UNIQUE_ID;
    item->pComParamData = item + 1;
    *(UNUM32 *)item->pComParamData = link->comparams[index];
    *pParamItem = item;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUSetComParam(UNUM32 hMod, UNUM32 hCLL, PDU_PARAM_ITEM *pParamItem)
{
    T_PDU_ERROR error;
    LINK *link = findLink(hMod, hCLL, &error);
    if (!link) return error;
    if (!pParamItem || pParamItem->ItemType != PDU_IT_PARAM || !pParamItem->pComParamData) return PDU_ERR_INVALID_PARAMETERS;
    if (comparamIndex(pParamItem->ComParamId) < 0) return PDU_ERR_COMPARAM_NOT_SUPPORTED;
    link->comparams[comparamIndex(pParamItem->ComParamId)] = *(UNUM32 *)pParamItem->pComParamData;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUConnect(UNUM32 hMod, UNUM32 hCLL)
{
    T_PDU_ERROR error;
    LINK *link = findLink(hMod, hCLL, &error);
    if (!link) return error;
    if (link->online) return PDU_ERR_CLL_CONNECTED;
    link->online = 1;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUDisconnect(UNUM32 hMod, UNUM32 hCLL)
{
    T_PDU_ERROR error;
    LINK *link = findLink(hMod, hCLL, &error);
    if (!link) return error;
    if (!link->online) return PDU_ERR_CLL_NOT_CONNECTED;
    link->online = 0;
    return PDU_STATUS_NOERROR;
}

/* The ECU answers each of NumSendCycles sends; the answers and the end are queued, then the callback is told. */
T_PDU_ERROR PDUStartComPrimitive(UNUM32 hMod, UNUM32 hCLL, UNUM32 CoPType, UNUM32 CoPDataSize, UNUM8 *pCoPData,
                                 PDU_COP_CTRL_DATA *pCopCtrlData, void *pCoPTag, UNUM32 *phCoP)
{
    SNUM32 i, cycles = pCopCtrlData && pCopCtrlData->NumSendCycles > 1 ? pCopCtrlData->NumSendCycles : 1;
    T_PDU_ERROR error;
    LINK *link = findLink(hMod, hCLL, &error);
    if (!link) return error;
    if (CoPType != PDU_COPT_SENDRECV) return PDU_ERR_VALUE_NOT_SUPPORTED;
    if (!link->online) return PDU_ERR_CLL_NOT_CONNECTED;
    if (CoPDataSize == 0 || !pCoPData || !phCoP) return PDU_ERR_INVALID_PARAMETERS;

    UNUM8 *response = malloc(CoPDataSize);
    memcpy(response, pCoPData, CoPDataSize);
    response[0] += 0x40;
    *phCoP = ++lastCoP;
    for (i = 0; i < cycles; i++) queueEvent(link, PDU_IT_RESULT, *phCoP, pCoPTag, response, CoPDataSize);
    queueEvent(link, PDU_IT_STATUS, *phCoP, pCoPTag, NULL, 0);
    free(response);
    if (link->callback) link->callback(PDU_EVT_DATA_AVAILABLE, hMod, hCLL, link->tag, apiTag);
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUGetEventItem(UNUM32 hMod, UNUM32 hCLL, PDU_EVENT_ITEM **pEventItem)
{
    T_PDU_ERROR error;
    LINK *link = findLink(hMod, hCLL, &error);
    if (!link) return error;
    if (!pEventItem) return PDU_ERR_INVALID_PARAMETERS;
    if (!link->first) return PDU_ERR_EVENT_QUEUE_EMPTY;
    *pEventItem = &link->first->item;
    link->first = link->first->next;
    if (!link->first) link->last = NULL;
    return PDU_STATUS_NOERROR;
}

T_PDU_ERROR PDUDestroyItem(PDU_ITEM *pItem)
{
    if (!pItem) return PDU_ERR_INVALID_PARAMETERS;
    free(pItem);
    return PDU_STATUS_NOERROR;
}

/* Only PDU_IOCTL_SET_ETH_SWITCH_STATE, with a PDU_IT_IO_UNUM32 item of 0 (off) or 1 (on). */
T_PDU_ERROR PDUIoCtl(UNUM32 hMod, UNUM32 hCLL, UNUM32 IoCtlCommandId, PDU_DATA_ITEM *pInputData, PDU_DATA_ITEM **pOutputData)
{
    T_PDU_ERROR error = checkModule(hMod);
    if (error != PDU_STATUS_NOERROR) return error;
    if (IoCtlCommandId != IOCTL_ETH_SWITCH) return PDU_ERR_ID_NOT_SUPPORTED;
    if (!pInputData || pInputData->ItemType != PDU_IT_IO_UNUM32 || !pInputData->pData) return PDU_ERR_INVALID_PARAMETERS;
    if (*(UNUM32 *)pInputData->pData > 1) return PDU_ERR_VALUE_NOT_SUPPORTED;
    ethSwitchState[hMod] = *(UNUM32 *)pInputData->pData;
    if (pOutputData) *pOutputData = NULL;
    return PDU_STATUS_NOERROR;
}
