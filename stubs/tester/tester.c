/*
 * Stand-in for the tester's native library (WLAN.Tester.API), which drives a tester device that
 * cannot be had here. Written from the calls that WLAN.Meter.DLLWrapper declares and from what
 * WLAN.Meter.DeviceManager does with their answers; each call does the least its caller needs.
 *
 * - The only tester is this machine, 127.0.0.1. Opening any other address fails.
 * - An open returns a zeroed block the size of IQV_HNDL_TYPE (the program reads and writes it);
 *   a close frees it. Calls on a handle answer 0 (OK), and so do calls on the null handle, the
 *   program's offline handle for demo mode and wave files.
 * - Results are left zeroed. Captured data is valid on an opened tester; the null handle holds
 *   none. Tx reports done. PER testing reports its packets, with no acknowledgement, since
 *   nothing answers.
 * - The device specification never reports a licence: every lic_* byte is 0.
 * - The PN file calls write and read back the file they are given.
 *
 * Built with gcc as a shared library by tests/WLANMeter.Tests.csproj.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Marshal.SizeOf(StructuresDefinition.IQV_HNDL_TYPE) */
#define HNDL_SIZE 536

#define HERE "127.0.0.1"
#define TESTER_TYPE 0 /* TesterType.WT160 */
#define TESTER_SN "STANDIN"
#define TESTER_NAME "tester stand-in"
#define TESTER_VERSION "2.0.0.0"

typedef struct
{
    unsigned char addr[16];
    unsigned int port;
} ip_addr_t;

typedef struct
{
    unsigned char block[HNDL_SIZE]; /* IQV_HNDL_TYPE, first so the handle points at it */
    int controls;                   /* opened to control the tester, not to monitor it */
} tester_t;

typedef struct
{
    int initializedFlag;
    char *descreption;
    int desLen;
    int u32DatCnt;
    int u32InterpCnt;
    int SampleFreq;
    double Argument;
    unsigned char *data;
    int sampleCount;
    int DataType;
    int FrameStart;
    int FrameEnd;
    double RFGain;
    double dCenterFreq;
    double IQImb;
    double IQPhaseImb;
    double DC_Offset_I;
    double DC_Offset_Q;
    double timeSkew;
    int ExtAttEnable;
    int ModType;
    double ExtAtt;
    double reserv4;
} pn_file_info_t;

typedef struct
{
    int Channel;
    unsigned char MAC[6];
    int BroadcastEnable;
    double TriggerLevel;
    double TriggerTimeout;
    int DataRate;
    double AckPowerLevel;
    double AckExternalAtt;
    int DataLength;
    int Payload;
    double Interval;
    int PreambleType;
    int PacketNumber;
    int FixedLevelTestFlag;
    double FixedPower;
    double ExternalAtt;
    double StartLevel;
    double StopLevel;
    double LevelStep;
    double Threshold;
} per_input_t;

typedef struct
{
    double PowerLevel;
    unsigned int TotalPackets;
    unsigned int PacketsSent;
    unsigned int AcksReceived;
} per_progress_t;

typedef void (*send_status_cb)(int sendCount, int currentIndex);
typedef void (*per_cb)(per_progress_t progress);

static int g_controllers = 0;

static void *open_tester(const ip_addr_t *ip, int controls)
{
    tester_t *tester;
    if (strncmp((const char *)ip->addr, HERE, sizeof(ip->addr)) != 0)
    {
        return NULL;
    }
    tester = calloc(1, sizeof(tester_t));
    tester->controls = controls;
    g_controllers += controls;
    return tester;
}

static int close_tester(void *hndl)
{
    if (hndl != NULL)
    {
        g_controllers -= ((tester_t *)hndl)->controls;
        free(hndl);
    }
    return 0;
}

/* The PN file is the struct (its pointers zeroed), then desLen bytes of description, then
   u32InterpCnt bytes of data. 6: the content does not match those sizes; 1: no such file. */
static int read_pn_file(const char *fileName, pn_file_info_t *info)
{
    long size;
    FILE *file = fopen(fileName, "rb");
    if (file == NULL)
    {
        return 1;
    }
    fseek(file, 0, SEEK_END);
    size = ftell(file);
    fseek(file, 0, SEEK_SET);
    memset(info, 0, sizeof(*info));
    if (fread(info, sizeof(*info), 1, file) != 1 || info->desLen < 0 || info->u32InterpCnt < 0
        || size != (long)sizeof(*info) + info->desLen + info->u32InterpCnt)
    {
        memset(info, 0, sizeof(*info));
        fclose(file);
        return 6;
    }
    info->descreption = malloc(info->desLen + 1);
    info->data = malloc(info->u32InterpCnt + 1);
    fread(info->descreption, 1, info->desLen, file);
    fread(info->data, 1, info->u32InterpCnt, file);
    info->initializedFlag = 1;
    fclose(file);
    return 0;
}

int WT_init(void) { return 0; }
int WT_term(void) { return 0; }
void *WT_con_open(ip_addr_t *ip) { return open_tester(ip, 1); }
void *GUI_con_force_open(ip_addr_t *ip) { return open_tester(ip, 1); }
void *WT_monitor_con_open(ip_addr_t *ip) { return open_tester(ip, 0); }
int WT_con_close(void *hndl) { return close_tester(hndl); }
int WT_monitor_con_close(void *hndl) { return close_tester(hndl); }

/* The reply's length; nothing answers for an address other than this machine. */
int GUI_con_tick(const char *ip, char *buffer, int bufferLength)
{
    if (strcmp(ip, HERE) != 0)
    {
        return 0;
    }
    snprintf(buffer, bufferLength, g_controllers > 0 ? "BUSY:" HERE : "IDLE:");
    return (int)strlen(buffer);
}

int GUI_net_scan(char *buffer, int bufferLength)
{
    snprintf(buffer, bufferLength, "TYPE:TESTER:WT160;VER:%s;MAC:00-00-00-00-00-00;IP:%s;SN:%s;NAME:%s\n",
        TESTER_VERSION, HERE, TESTER_SN, TESTER_NAME);
    return (int)strlen(buffer);
}

/* Serial number at 48, name at 128, version at 186, hardware at 226, RF at 266. */
int WT_get_server_version(void *hndl, char *buffer, int bufferLength)
{
    memset(buffer, 0, bufferLength);
    strcpy(buffer + 48, TESTER_SN);
    strcpy(buffer + 128, TESTER_NAME);
    strcpy(buffer + 186, TESTER_VERSION);
    strcpy(buffer + 226, TESTER_VERSION);
    strcpy(buffer + 266, TESTER_VERSION);
    return 0;
}

int WT_get_tester_type(void *hndl, int *testerType)
{
    *testerType = TESTER_TYPE;
    return 0;
}

/* DeviceSpec: lic_5g, lic_ac, lic_bluetooth and 61 reserved bytes, all 0. */
int WT_get_device_specification(void *hndl, unsigned char *deviceSpec)
{
    memset(deviceSpec, 0, 64);
    return 0;
}

int WT_get_device_error_info(void *hndl, void *wholeInfo, int bufferSize)
{
    memset(wholeInfo, 0, bufferSize);
    return 0;
}

int WT_set_external_parameters(void *hndl, void *parameters) { return 0; }
int WT_set_status(void *hndl, unsigned int scenario) { return 0; }
int WT_set_Rx_status(void *hndl, unsigned int scenario) { return 0; }
int WT_set_Tx_status(void *hndl, unsigned int scenario) { return 0; }
int WT_get_status(void *hndl, unsigned int scenario) { return 0; }
int WT_get_tester_status(void *hndl, unsigned int scenario) { return 0; }
int WT_set_default(void *hndl) { return 0; }
int WT_data_capture(void *hndl, unsigned int scenario, int captureMode) { return 0; }
int WT_monitor_data_capture(void *hndl, unsigned int scenario) { return 0; }
int WT_stop_data_capture(void *hndl) { return 0; }
int WT_Stop_Working(void *hndl) { return 0; }

int WT_result_data_valid(void *hndl, unsigned int scenario)
{
    return hndl != NULL;
}

int WT_result_frame_cnt_done(void *hndl) { return 0; }
int GUI_get_result(void *hndl, unsigned int scenario, void *outData, int outDataSize, int notLast) { return 0; }
int GUI_get_Slave_result(void *hndl, unsigned int scenario, void *parameters, void *outData, int outDataSize) { return 0; }

/* 1: the wave file cannot be read. */
int WT_load_wave(void *hndl, unsigned int scenario, const char *fileName)
{
    FILE *file = fopen(fileName, "rb");
    if (file == NULL)
    {
        return 1;
    }
    fclose(file);
    return 0;
}

/* Stores the capture, which holds no samples here. */
int WT_data_store(void *hndl, unsigned int scenario, const char *fileName)
{
    FILE *file = fopen(fileName, "wb");
    if (file == NULL)
    {
        return 1;
    }
    fclose(file);
    return 0;
}

int ClearPNInfor(pn_file_info_t *fileInfo)
{
    free(fileInfo->descreption);
    free(fileInfo->data);
    fileInfo->descreption = NULL;
    fileInfo->data = NULL;
    return 0;
}

/* No caller frees what this hands out, so the library keeps it until the next call. */
static pn_file_info_t g_detail;

int WT_GetFileDetailInfo(void *hndl, void *vsgParameters, const char *fileName, pn_file_info_t *fileInfo,
    void *outData, int outDataSize)
{
    int result;
    ClearPNInfor(&g_detail);
    result = read_pn_file(fileName, fileInfo);
    g_detail = *fileInfo;
    return result;
}

int UpLoadPNFiles(void *hndl, unsigned int scenario, unsigned char *dataBuffer, int itemCount, int frameStart,
    int frameEnd, send_status_cb callback)
{
    if (callback != NULL)
    {
        callback(itemCount, itemCount);
    }
    return 0;
}

int WriteTxConfig(void *hndl, void *globalSetting, void *items, int itemCount) { return 0; }
int AcitonTx(void *hndl) { return 0; }
int StopTx(void *hndl) { return 0; }

int WT_get_tx_state(void *hndl, int *status)
{
    *status = 0;
    return 0;
}

int WT_Start_Per_Testing(void *hndl, unsigned int scenario, per_input_t *inputArgs, per_cb callback)
{
    per_progress_t progress;
    progress.PowerLevel = inputArgs->FixedLevelTestFlag ? inputArgs->FixedPower : inputArgs->StartLevel;
    progress.TotalPackets = (unsigned int)inputArgs->PacketNumber;
    progress.PacketsSent = progress.TotalPackets;
    progress.AcksReceived = 0;
    if (callback != NULL)
    {
        callback(progress);
    }
    return 0;
}

int WT_Stop_Per_Testing(void *hndl) { return 0; }
int WT_208_set_net_info(void *hndl, void *netInfo) { return 0; }

int GetPNFileInfoFromFile(const char *fileName, int frequency, pn_file_info_t *fileInfo)
{
    return read_pn_file(fileName, fileInfo);
}

int CreatFileByPNFileInfo(pn_file_info_t *fileInfo, const char *fileName)
{
    pn_file_info_t head = *fileInfo;
    FILE *file = fopen(fileName, "wb");
    if (file == NULL)
    {
        return 1;
    }
    head.descreption = NULL;
    head.data = NULL;
    fwrite(&head, sizeof(head), 1, file);
    fwrite(fileInfo->descreption, 1, fileInfo->desLen, file);
    fwrite(fileInfo->data, 1, fileInfo->u32InterpCnt, file);
    fclose(file);
    return 0;
}

/* Finds this machine only; the caller's list has room for it. */
int IQV_search_tester(ip_addr_t *testerList)
{
    memset(&testerList[0], 0, sizeof(ip_addr_t));
    strcpy((char *)testerList[0].addr, HERE);
    return 1;
}

int IQV_set_default_fft_parms(void *fftStruct) { return 0; }
int IQV_con_cal_update(void *hndl) { return 0; }
int IQV_set_auto_range(void *hndl, unsigned int scenario) { return 0; }
int IQV_set_frame_cnt(void *hndl, unsigned int frameCount) { return 0; }
int IQV_set_wave(void *hndl, double *realBuffer, double *imagBuffer, unsigned int bufferLength) { return 0; }
int IQV_set_wave_preset(void *hndl, unsigned int scenario) { return 0; }
int IQV_set_wave_name(void *hndl, unsigned int scenario, const char *fileName) { return 0; }
int IQV_set_arbitrary_wave(void *hndl, unsigned int scenario, double *realBuffer, double *imagBuffer,
    unsigned int bufferLength) { return 0; }
int IQV_copy_capture_selection(void *hndl, unsigned int scenario, unsigned int destScenario, unsigned int startIndex,
    unsigned int length) { return 0; }
int IQV_truncate_capture(void *hndl, unsigned int scenario, unsigned int startIndex, unsigned int length) { return 0; }
int IQV_data_analyze(void *hndl, unsigned int scenario, unsigned int analysisGroup) { return 0; }
int IQV_power_analyze(void *hndl, unsigned int scenario, double interval, double maxPowDiff) { return 0; }
int IQV_mimo_analyze(void *hndl, unsigned int scenario, const char *mimoMode, const char *refDataFileName,
    int bandWidthMode, int consteType, int nssMode) { return 0; }
int IQV_data_analyze_packet(void *hndl, unsigned int scenario, unsigned int destScenario, unsigned int analysisGroup,
    unsigned int packetIndex, unsigned int mode) { return 0; }
int IQV_result(void *hndl, unsigned int scenario, const char *name, void *resultStruct) { return 0; }
double IQV_result_real(void *hndl, unsigned int scenario, const char *name) { return 0; }
double IQV_result_imag(void *hndl, unsigned int scenario, const char *name) { return 0; }
int IQV_result_Int32(void *hndl, unsigned int scenario, const char *name) { return 0; }
int IQV_result_data_clip(void *hndl, unsigned int scenario) { return 0; }
int IQV_result_txt(void *hndl, unsigned int scenario, const char *name, char *buffer, unsigned int bufferLength) { return 0; }
unsigned int IQV_result_data_real(void *hndl, unsigned int scenario, const char *name, double *buffer,
    unsigned int bufferLength) { return 0; }
unsigned int IQV_result_data_imag(void *hndl, unsigned int scenario, const char *name, double *buffer,
    unsigned int bufferLength) { return 0; }
int IQV_result_exist(void *hndl, unsigned int scenario, const char *name) { return 0; }
int IQV_result_exist_valid(void *hndl, unsigned int scenario, const char *name) { return 0; }
int IQV_result_tx_data_clipping(void *hndl) { return 0; }
int IQV_result_tx_data_low(void *hndl) { return 0; }
int IQV_result_version(void *hndl, char *buffer, unsigned int bufferLength) { return 0; }
int IQV_result_hw_version(void *hndl, char *buffer, unsigned int bufferLength) { return 0; }
int IQV_result_num_elements(void *hndl, const char *name) { return 0; }
int IQV_result_num_capture_elements(void *hndl) { return 0; }
int IQV_result_element_size(void *hndl, const char *name) { return 0; }
int IQV_get_bits_as_text(void *hndl, unsigned int scenario, char *buffer, int bufferLength, const char *name) { return 0; }
int IQV_get_bits_as_hex(void *hndl, unsigned int scenario, char *buffer, int bufferLength, const char *name) { return 0; }
int IQV_get_bits_as_ints(void *hndl, unsigned int scenario, int *buffer, int bufferLength, const char *name) { return 0; }
int IQV_fft_analyze(void *hndl, unsigned int scenario, void *fftStruct) { return 0; }
double IQV_misc_cmd(void *hndl, unsigned int scenario, const char *command, double input) { return 0; }
double IQV_misc_multi_cmd_1(void *hndl, const char *command, void *param1) { return 0; }
double IQV_misc_multi_cmd_5(void *hndl, const char *command, void *param1, void *param2, void *param3, void *param4,
    void *param5) { return 0; }
