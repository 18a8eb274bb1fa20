/*
 * Defines the protocol-buffer message types for three groups of device settings (battery charging
 * flags, the volume-key flag, and the switch port's hold times and light flag), plus a static
 * holder that builds the shared schema descriptor from an embedded serialized schema. Each
 * message's Descriptor property indexes into that shared descriptor, so the holder's static
 * constructor must have run first; the runtime ensures this on first access. Serialization goes
 * through WriteTo into InternalWriteTo, and parsing goes through the static Parser or
 * MergeFrom(CodedInputStream) into InternalMergeFrom. Fields at their default value are never
 * written, and unrecognized tags are kept in an unknown-field set so they survive a
 * read-modify-write round trip.
 */
using Google.Protobuf;
using Google.Protobuf.Reflection;
using System;
using System.Diagnostics;

/// <summary>Holder for reflection information generated from Protos/HidCmd.proto</summary>
public static class HidCmdReflection
{

    #region Descriptor
    /// <summary>File descriptor for Protos/HidCmd.proto</summary>
    public static FileDescriptor Descriptor
    {
        // Returns the descriptor built by the static constructor, so the first read of this
        // property is what triggers that construction.
        get { return descriptor; }
    }
    /// <summary>
    /// Assigned exactly once, in the static constructor, and only read afterwards.
    /// </summary>
    private static FileDescriptor descriptor;

    /// <summary>
    /// Runs once per process before any static member of this holder is used, so every message's
    /// Descriptor sees a fully built schema.
    /// </summary>
    static HidCmdReflection()
    {
        // The concatenated base64 pieces decode to the serialized schema bytes; changing any
        // single piece corrupts the whole descriptor and makes the static constructor throw.
        byte[] descriptorData = global::System.Convert.FromBase64String(
            string.Concat(
                "ChNQcm90b3MvSGlkQ21kLnByb3RvIjoKCUJNU0NvbmZpZxIWCg5jaGFyZ2lu",
                "Z19saW1pdBgBIAEoCBIVCg1mYXN0X2NoYXJnaW5nGAIgASgIIi8KEEhNSUJ1",
                "dHRvbnNDb25maWcSGwoTdm9sdW1lX2tleXNfZW5hYmxlZBgBIAEoCCJuChNI",
                "TUlTd2l0Y2hQb3J0Q29uZmlnEhwKFGhvbGRfdG9fdHVybl9vbl90aW1lGAEg",
                "ASgNEh0KFWhvbGRfdG9fdHVybl9vZmZfdGltZRgCIAEoDRIaChJzd2l0Y2hf",
                "bGVkX2VuYWJsZWQYAyABKAgikgEKDEdsb2JhbENvbmZpZxIeCgpibXNfY29u",
                "ZmlnGAEgASgLMgouQk1TQ29uZmlnEiwKEWhtaV9idXR0b25fY29uZmlnGAIg",
                "ASgLMhEuSE1JQnV0dG9uc0NvbmZpZxI0ChZobWlfc3dpdGNoX3BvcnRfY29u",
                "ZmlnGAMgASgLMhQuSE1JU3dpdGNoUG9ydENvbmZpZyKoAQoNSGlkQ21kTWVz",
                "c2FnZRIcCgdjb21tYW5kGAEgASgOMgsuSGlkQ29tbWFuZBIqCgtyZXR1cm5f",
                "Y29kZRgCIAEoDjIVLkhpZENvbW1hbmRSZXR1cm5Db2RlEi4KEnN1cHBvcnRl",
                "ZF9mZWF0dXJlcxgDIAEoCzISLlN1cHBvcnRlZEZlYXR1cmVzEh0KBmNvbmZp",
                "ZxgEIAEoCzINLkdsb2JhbENvbmZpZyI5ChFTdXBwb3J0ZWRGZWF0dXJlcxIk",
                "CghmZWF0dXJlcxgBIAMoDjISLkhpZENvbW1hbmRGZWF0dXJlKqEBCgpIaWRD",
                "b21tYW5kEhMKD1VOS05PV05fQ09NTUFORBAAEhoKFkdFVF9TVVBQT1JURURf",
                "RkVBVFVSRVMQARIOCgpHRVRfQ09ORklHEAISDgoKU0VUX0NPTkZJRxADEg8K",
                "C1NBVkVfQ09ORklHEAQSCgoGUkVCT09UEAUSEgoOUlBCX1BBSVJfU1RBUlQQ",
                "BhIRCg1SUEJfUEFJUl9TVE9QEAcqnwEKFEhpZENvbW1hbmRSZXR1cm5Db2Rl",
                "EhcKE1VOS05PV05fUkVUVVJOX0NPREUQABILCgdTVUNDRVNTEAESFQoRVU5T",
                "UEVDSUZJRURfRVJST1IQAhIXChNVTlNVUFBPUlRFRF9DT01NQU5EEAMSGQoV",
                "UFJPVE9CVUZfREVDT0RFX0VSUk9SEAQSFgoSUkVCT09UX0lOX1BST0dSRVNT",
                "EAUq4gEKEUhpZENvbW1hbmRGZWF0dXJlEh0KGUNPTkZJR19CTVNfQ0hBUkdJ",
                "TkdfTElNSVQQABIcChhDT05GSUdfQk1TX0ZBU1RfQ0hBUkdJTkcQARIqCiZD",
                "T05GSUdfSE1JX0JVVFRPTlNfVk9MVU1FX0tFWVNfRU5BQkxFRBACEi8KK0NP",
                "TkZJR19ITUlfU1dJVENIX1BPUlRfSE9MRF9UT19QT1dFUl9YX1RJTUUQAxIt",
                "CilDT05GSUdfSE1JX1NXSVRDSF9QT1JUX1NXSVRDSF9MRURfRU5BQkxFRBAE",
                "IgQIBRAyYgZwcm90bzM="));
        // Builds the descriptor with no dependency schemas, binding the enum types HidCommand,
        // HidCommandReturnCode and HidCommandFeature and then the message types in schema order;
        // each message entry pairs its parser with property names in field order. The position in
        // this message list is the index each class passes to MessageTypes, for example 0 for
        // BMSConfig and 2 for HMISwitchPortConfig, so reordering this list without matching those
        // indices would attach the wrong descriptor to a class.
        descriptor = FileDescriptor.FromGeneratedCode(descriptorData,
            new FileDescriptor[] { },
            new GeneratedClrTypeInfo(new[] { typeof(global::HidCommand), typeof(global::HidCommandReturnCode), typeof(global::HidCommandFeature), }, null, new GeneratedClrTypeInfo[] {
            new GeneratedClrTypeInfo(typeof(global::BMSConfig), global::BMSConfig.Parser, new[]{ "ChargingLimit", "FastCharging" }, null, null, null, null),
            new GeneratedClrTypeInfo(typeof(global::HMIButtonsConfig), global::HMIButtonsConfig.Parser, new[]{ "VolumeKeysEnabled" }, null, null, null, null),
            new GeneratedClrTypeInfo(typeof(global::HMISwitchPortConfig), global::HMISwitchPortConfig.Parser, new[]{ "HoldToTurnOnTime", "HoldToTurnOffTime", "SwitchLedEnabled" }, null, null, null, null),
            new GeneratedClrTypeInfo(typeof(global::GlobalConfig), global::GlobalConfig.Parser, new[]{ "BmsConfig", "HmiButtonConfig", "HmiSwitchPortConfig" }, null, null, null, null),
            new GeneratedClrTypeInfo(typeof(global::HidCmdMessage), global::HidCmdMessage.Parser, new[]{ "Command", "ReturnCode", "SupportedFeatures", "Config" }, null, null, null, null),
            new GeneratedClrTypeInfo(typeof(global::SupportedFeatures), global::SupportedFeatures.Parser, new[]{ "Features" }, null, null, null, null)
            }));
    }
    #endregion
}

/// <summary>
/// Holder for top level struction in BMS Config HidCommand.
/// </summary>
public sealed class BMSConfig : IMessage<BMSConfig>, IBufferMessage
{
    /// <summary>
    /// A single parser is shared by all callers; its factory hands each parse a fresh empty
    /// instance, so parsed messages never share state.
    /// </summary>
    private static readonly MessageParser<BMSConfig> _parser = new MessageParser<BMSConfig>(() => new BMSConfig());
    /// <summary>
    /// Collects fields whose tags InternalMergeFrom does not handle; it stays null until such a
    /// field is read or merged in.
    /// </summary>
    private UnknownFieldSet _unknownFields;

    /// <summary>
    /// Entry point for decoding, for example BMSConfig.Parser.ParseFrom(bytes), which creates an
    /// instance and fills it through InternalMergeFrom.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static MessageParser<BMSConfig> Parser { get { return _parser; } }

    /// <summary>
    /// Index 0 must stay in step with BMSConfig's position in the holder's message list.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static MessageDescriptor Descriptor
    {
        get { return HidCmdReflection.Descriptor.MessageTypes[0]; }
    }

    /// <summary>
    /// Lets code that only holds an IMessage reach the same static descriptor.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    MessageDescriptor IMessage.Descriptor
    {
        get { return Descriptor; }
    }

    /// <summary>
    /// A new instance has both flags false, which is also what an empty byte array parses to.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BMSConfig()
    {
    }

    /// <summary>
    /// Copies both flags and gives the copy its own unknown-field set, so later merges into one
    /// instance do not change the other's unknown fields.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BMSConfig(BMSConfig other) : this()
    {
        chargingLimit_ = other.chargingLimit_;
        fastCharging_ = other.fastCharging_;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Returns an independent copy through the copy constructor.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public BMSConfig Clone()
    {
        return new BMSConfig(this);
    }

    /// <summary>Field number for the "charging_limit" field.</summary>
    public const int ChargingLimitFieldNumber = 1;
    /// <summary>
    /// False is the default and is never put on the wire, so a device receiving this message cannot
    /// tell an explicit false from an absent field.
    /// </summary>
    private bool chargingLimit_;
    /// <summary>
    /// The setter accepts either value with no checks.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ChargingLimit
    {
        get { return chargingLimit_; }
        set { chargingLimit_ = value; }
    }

    /// <summary>Field number for the "fast_charging" field.</summary>
    public const int FastChargingFieldNumber = 2;
    /// <summary>
    /// Same default-and-omission rule as chargingLimit_: false is left off the wire.
    /// </summary>
    private bool fastCharging_;
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool FastCharging
    {
        get { return fastCharging_; }
        set { fastCharging_ = value; }
    }

    /// <summary>
    /// The `as` cast yields null for any other type, so comparing with a non-BMSConfig object
    /// returns false.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as BMSConfig);
    }

    /// <summary>
    /// Compares null first, then identity, then each field, then the unknown fields.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(BMSConfig other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (ChargingLimit != other.ChargingLimit) return false;
        if (FastCharging != other.FastCharging) return false;
        // Unknown fields take part in equality, so two messages with the same flags but different
        // unknown fields are unequal.
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        // Starts at 1 and XORs in only the fields that are not at their default; with both flags
        // false and no unknown fields the result is 1.
        int hash = 1;
        if (ChargingLimit != false) hash ^= ChargingLimit.GetHashCode();
        if (FastCharging != false) hash ^= FastCharging.GetHashCode();
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString()
    {
        // Produces JSON with default-valued fields left out; for example, only ChargingLimit true
        // gives {"chargingLimit": true}.
        return JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(CodedOutputStream output)
    {
        // Hands off to the library, which calls InternalWriteTo with a write context over the
        // stream.
        output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        // Tag 8 is field number 1 shifted left by 3, combined with wire type 0 (varint); the field
        // is skipped entirely when false.
        if (ChargingLimit != false)
        {
            output.WriteRawTag(8);
            output.WriteBool(ChargingLimit);
        }
        if (FastCharging != false)
        {
            // Tag 16 is field 2 with wire type 0, written after field 1 so the output is in
            // field-number order.
            output.WriteRawTag(16);
            output.WriteBool(FastCharging);
        }
        if (_unknownFields != null)
        {
            // Unknown fields are written after the known ones, which keeps fields from the
            // original input in the re-encoded bytes.
            _unknownFields.WriteTo(ref output);
        }
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
        // Must agree byte for byte with InternalWriteTo: each true flag costs one tag byte plus
        // one bool byte, so both true gives 4 and both false gives 0 before unknown fields.
        int size = 0;
        if (ChargingLimit != false)
        {
            size += 1 + 1;
        }
        if (FastCharging != false)
        {
            size += 1 + 1;
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(BMSConfig other)
    {
        // A null source leaves this message unchanged instead of throwing.
        if (other == null)
        {
            return;
        }
        // Only true values are copied, so a merge can turn a flag on but never off; if this has
        // ChargingLimit true and other has it false, the result stays true.
        if (other.ChargingLimit != false)
        {
            ChargingLimit = other.ChargingLimit;
        }
        if (other.FastCharging != false)
        {
            FastCharging = other.FastCharging;
        }
        // Combines both unknown-field sets so neither side's unrecognized data is dropped.
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(CodedInputStream input)
    {
        // The library drives the read and calls InternalMergeFrom; fields already set here are
        // overwritten only by fields present in the input.
        input.ReadRawMessage(this);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        // ReadTag returns 0 at the end of the input, which ends the loop; a field that appears
        // twice is read twice and the later value wins.
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        {
            switch (tag)
            {
                // Any tag not matched below goes here, including field 1 or 2 sent with a wire
                // type other than varint, and is preserved rather than rejected.
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                // Field 1 as a varint; ReadBool treats any nonzero varint as true.
                case 8:
                {
                    ChargingLimit = input.ReadBool();
                    break;
                }
                // Field 2 as a varint, read the same way as field 1.
                case 16:
                {
                    FastCharging = input.ReadBool();
                    break;
                }
            }
        }
    }
}
/// <summary>
/// Holder for top level structure in HMI Buttons Config HidCommand.
/// </summary>
public sealed class HMIButtonsConfig : IMessage<HMIButtonsConfig>, IBufferMessage
{
    /// <summary>
    /// Shared factory-based parser; each parse starts from an instance whose volume-key flag is
    /// false.
    /// </summary>
    private static readonly MessageParser<HMIButtonsConfig> _parser = new MessageParser<HMIButtonsConfig>(() => new HMIButtonsConfig());
    /// <summary>
    /// Null until a tag other than 8 is read or merged in.
    /// </summary>
    private UnknownFieldSet _unknownFields;

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static MessageParser<HMIButtonsConfig> Parser { get { return _parser; } }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static MessageDescriptor Descriptor
    {
        // Index 1 matches HMIButtonsConfig's place as the second entry in the holder's message
        // list.
        get { return HidCmdReflection.Descriptor.MessageTypes[1]; }
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    MessageDescriptor IMessage.Descriptor
    {
        get { return Descriptor; }
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public HMIButtonsConfig()
    {
    }

    /// <summary>
    /// Copies the single flag and gives the copy its own unknown-field set.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public HMIButtonsConfig(HMIButtonsConfig other) : this()
    {
        volumeKeysEnabled_ = other.volumeKeysEnabled_;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public HMIButtonsConfig Clone()
    {
        return new HMIButtonsConfig(this);
    }

    /// <summary>Field number for the "volume_keys_enabled" field.</summary>
    public const int VolumeKeysEnabledFieldNumber = 1;
    /// <summary>
    /// False is the default and is omitted when serializing, so an all-default message encodes to
    /// zero bytes.
    /// </summary>
    private bool volumeKeysEnabled_;
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool VolumeKeysEnabled
    {
        get { return volumeKeysEnabled_; }
        set { volumeKeysEnabled_ = value; }
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        // Any object that is not an HMIButtonsConfig compares unequal.
        return Equals(other as HMIButtonsConfig);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(HMIButtonsConfig other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        // Equal only if the flag and the unknown fields both match.
        if (VolumeKeysEnabled != other.VolumeKeysEnabled) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        // With the flag false and no unknown fields the hash is 1; a true flag XORs in the bool's
        // hash.
        int hash = 1;
        if (VolumeKeysEnabled != false) hash ^= VolumeKeysEnabled.GetHashCode();
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString()
    {
        return JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        // Tag 8 again means field 1 as a varint; nothing is written when the flag is false.
        if (VolumeKeysEnabled != false)
        {
            output.WriteRawTag(8);
            output.WriteBool(VolumeKeysEnabled);
        }
        if (_unknownFields != null)
        {
            _unknownFields.WriteTo(ref output);
        }
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
        int size = 0;
        // A true flag costs 2 bytes (tag plus value), so this returns 2 or 0 before unknown
        // fields.
        if (VolumeKeysEnabled != false)
        {
            size += 1 + 1;
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(HMIButtonsConfig other)
    {
        if (other == null)
        {
            return;
        }
        // Merging can set the flag to true but never clear it, because a false source value is
        // treated as absent.
        if (other.VolumeKeysEnabled != false)
        {
            VolumeKeysEnabled = other.VolumeKeysEnabled;
        }
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        // Reads tags until ReadTag returns 0 at the end of the input.
        while ((tag = input.ReadTag()) != 0)
        {
            switch (tag)
            {
                // Unrecognized tags are kept for re-encoding instead of causing an error.
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                // Field 1 as a varint; a repeated occurrence overwrites the earlier value.
                case 8:
                {
                    VolumeKeysEnabled = input.ReadBool();
                    break;
                }
            }
        }
    }
}
/// <summary>
/// Holder for top level structure in HMI Switch Port Config HidCommand.
/// </summary>
public sealed class HMISwitchPortConfig : IMessage<HMISwitchPortConfig>, IBufferMessage
{
    /// <summary>
    /// Shared parser; each parse starts with both hold times 0 and the light flag false.
    /// </summary>
    private static readonly MessageParser<HMISwitchPortConfig> _parser = new MessageParser<HMISwitchPortConfig>(() => new HMISwitchPortConfig());
    /// <summary>
    /// Null until a tag other than 8, 16 or 24 arrives.
    /// </summary>
    private UnknownFieldSet _unknownFields;

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static MessageParser<HMISwitchPortConfig> Parser { get { return _parser; } }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static MessageDescriptor Descriptor
    {
        // Index 2 matches HMISwitchPortConfig's place as the third entry in the holder's message
        // list.
        get { return HidCmdReflection.Descriptor.MessageTypes[2]; }
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    MessageDescriptor IMessage.Descriptor
    {
        get { return Descriptor; }
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public HMISwitchPortConfig()
    {
    }

    /// <summary>
    /// Copies all three fields and gives the copy its own unknown-field set.
    /// </summary>
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public HMISwitchPortConfig(HMISwitchPortConfig other) : this()
    {
        holdToTurnOnTime_ = other.holdToTurnOnTime_;
        holdToTurnOffTime_ = other.holdToTurnOffTime_;
        switchLedEnabled_ = other.switchLedEnabled_;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public HMISwitchPortConfig Clone()
    {
        return new HMISwitchPortConfig(this);
    }

    /// <summary>Field number for the "hold_to_turn_on_time" field.</summary>
    public const int HoldToTurnOnTimeFieldNumber = 1;
    /// <summary>
    /// Unsigned, so negative values cannot be stored; 0 is the default and is never serialized.
    /// </summary>
    private uint holdToTurnOnTime_;
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public uint HoldToTurnOnTime
    {
        get { return holdToTurnOnTime_; }
        set { holdToTurnOnTime_ = value; }
    }

    /// <summary>Field number for the "hold_to_turn_off_time" field.</summary>
    public const int HoldToTurnOffTimeFieldNumber = 2;
    /// <summary>
    /// Same rule as the turn-on time: a 0 value is left off the wire.
    /// </summary>
    private uint holdToTurnOffTime_;
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public uint HoldToTurnOffTime
    {
        get { return holdToTurnOffTime_; }
        set { holdToTurnOffTime_ = value; }
    }

    /// <summary>Field number for the "switch_led_enabled" field.</summary>
    public const int SwitchLedEnabledFieldNumber = 3;
    /// <summary>
    /// False is the default and is omitted when serializing.
    /// </summary>
    private bool switchLedEnabled_;
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool SwitchLedEnabled
    {
        get { return switchLedEnabled_; }
        set { switchLedEnabled_ = value; }
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as HMISwitchPortConfig);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(HMISwitchPortConfig other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        // Fields are compared in field-number order; the first mismatch returns false.
        if (HoldToTurnOnTime != other.HoldToTurnOnTime) return false;
        if (HoldToTurnOffTime != other.HoldToTurnOffTime) return false;
        if (SwitchLedEnabled != other.SwitchLedEnabled) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        // Each non-default field is XORed into a starting value of 1, so an all-default message
        // with no unknown fields hashes to 1.
        int hash = 1;
        if (HoldToTurnOnTime != 0) hash ^= HoldToTurnOnTime.GetHashCode();
        if (HoldToTurnOffTime != 0) hash ^= HoldToTurnOffTime.GetHashCode();
        if (SwitchLedEnabled != false) hash ^= SwitchLedEnabled.GetHashCode();
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString()
    {
        return JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        // Tag 8 is field 1 as a varint; the value takes 1 to 5 bytes depending on its size.
        if (HoldToTurnOnTime != 0)
        {
            output.WriteRawTag(8);
            output.WriteUInt32(HoldToTurnOnTime);
        }
        if (HoldToTurnOffTime != 0)
        {
            // Tag 16 is field 2 as a varint.
            output.WriteRawTag(16);
            output.WriteUInt32(HoldToTurnOffTime);
        }
        if (SwitchLedEnabled != false)
        {
            // Tag 24 is field 3 (3 shifted left by 3, wire type 0).
            output.WriteRawTag(24);
            output.WriteBool(SwitchLedEnabled);
        }
        if (_unknownFields != null)
        {
            _unknownFields.WriteTo(ref output);
        }
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
        // Each hold time costs one tag byte plus its varint length; for example, 100 fits in 1
        // byte for a total of 2, while 300 needs 2 bytes for a total of 3. The light flag adds 2
        // bytes when true.
        int size = 0;
        if (HoldToTurnOnTime != 0)
        {
            size += 1 + CodedOutputStream.ComputeUInt32Size(HoldToTurnOnTime);
        }
        if (HoldToTurnOffTime != 0)
        {
            size += 1 + CodedOutputStream.ComputeUInt32Size(HoldToTurnOffTime);
        }
        if (SwitchLedEnabled != false)
        {
            size += 1 + 1;
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(HMISwitchPortConfig other)
    {
        // A null source is ignored.
        if (other == null)
        {
            return;
        }
        // A source value of 0 is treated as absent, so merging cannot reset a hold time to 0; a
        // nonzero value replaces the current one.
        if (other.HoldToTurnOnTime != 0)
        {
            HoldToTurnOnTime = other.HoldToTurnOnTime;
        }
        if (other.HoldToTurnOffTime != 0)
        {
            HoldToTurnOffTime = other.HoldToTurnOffTime;
        }
        // Like the other flags, the light can be turned on by a merge but not off.
        if (other.SwitchLedEnabled != false)
        {
            SwitchLedEnabled = other.SwitchLedEnabled;
        }
        // Both sides' unknown fields are kept.
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        // Reads tags until ReadTag returns 0 at the end of the input.
        while ((tag = input.ReadTag()) != 0)
        {
            switch (tag)
            {
                // Unhandled tags, including a known field number sent with a non-varint wire type,
                // are stored rather than rejected.
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                case 8:
                {
                    // ReadUInt32 reads the varint into the unsigned field; later occurrences of
                    // the same field overwrite earlier ones.
                    HoldToTurnOnTime = input.ReadUInt32();
                    break;
                }
                case 16:
                {
                    HoldToTurnOffTime = input.ReadUInt32();
                    break;
                }
                case 24:
                {
                    // Field 3 as a varint; any nonzero value reads as true.
                    SwitchLedEnabled = input.ReadBool();
                    break;
                }
            }
        }
    }
}
