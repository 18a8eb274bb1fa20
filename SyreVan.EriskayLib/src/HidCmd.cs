/*
 * Command, config feature and return code enums; each OriginalName attribute maps a member to its
 * Protobuf name. The numbers are the encoded values, so changing one changes what is sent or
 * decoded.
 */
using Google.Protobuf.Reflection;

/// <summary>
/// Passed to SendHidCommand; 0 is the unknown default.
/// </summary>
public enum HidCommand
{
    [OriginalName("UNKNOWN_COMMAND")] UnknownCommand = 0,
    [OriginalName("GET_SUPPORTED_FEATURES")] GetSupportedFeatures = 1,
    [OriginalName("GET_CONFIG")] GetConfig = 2,
    [OriginalName("SET_CONFIG")] SetConfig = 3,
    [OriginalName("SAVE_CONFIG")] SaveConfig = 4,
    [OriginalName("REBOOT")] Reboot = 5,
    [OriginalName("RPB_PAIR_START")] RpbPairStart = 6,
    [OriginalName("RPB_PAIR_STOP")] RpbPairStop = 7,
}

/// <summary>
/// Starts at 0 with a real feature and, unlike the other two enums, has no unknown member.
/// </summary>
public enum HidCommandFeature
{
    [OriginalName("CONFIG_BMS_CHARGING_LIMIT")] ConfigBmsChargingLimit = 0,
    [OriginalName("CONFIG_BMS_FAST_CHARGING")] ConfigBmsFastCharging = 1,
    [OriginalName("CONFIG_HMI_BUTTONS_VOLUME_KEYS_ENABLED")] ConfigHmiButtonsVolumeKeysEnabled = 2,
    [OriginalName("CONFIG_HMI_SWITCH_PORT_HOLD_TO_POWER_X_TIME")] ConfigHmiSwitchPortHoldToPowerXTime = 3,
    [OriginalName("CONFIG_HMI_SWITCH_PORT_SWITCH_LED_ENABLED")] ConfigHmiSwitchPortSwitchLedEnabled = 4,
}

/// <summary>
/// Success is 1 and 0 is unknown; the remaining values report errors or a reboot in progress.
/// </summary>
public enum HidCommandReturnCode
{
    [OriginalName("UNKNOWN_RETURN_CODE")] UnknownReturnCode = 0,
    [OriginalName("SUCCESS")] Success = 1,
    [OriginalName("UNSPECIFIED_ERROR")] UnspecifiedError = 2,
    [OriginalName("UNSUPPORTED_COMMAND")] UnsupportedCommand = 3,
    [OriginalName("PROTOBUF_DECODE_ERROR")] ProtobufDecodeError = 4,
    [OriginalName("REBOOT_IN_PROGRESS")] RebootInProgress = 5,
}
