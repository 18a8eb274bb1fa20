using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.UI;
using SyreVan.Grids.Storage.PlugIns.RuntimeExecution;
using SyreVan.Translation;
using System.Collections;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
    /// <summary>
    ///     The Z-Wave <see cref="Command"/>.
    /// </summary>
    public class ZWaveCommandDefinition : TransmitterCommandDefinitionBase
    {
        private static ZWaveCommandDefinition _instance;

        public const int AllDevicesId = -1;

        private const string ZWaveCommandParameterKey = "zwavecommand";
        private const string DeviceIdParameterKey = "deviceid";
        private const string ValueIdParameterKey = "valueid";
        private const string LevelParameterKey = "level";

        /// <summary>
        ///     The sole instance of the Z-Wave <see cref="Command"/>.
        /// </summary>
        public static ZWaveCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new ZWaveCommandDefinition()); }
        }

        /// <summary>
        ///     The command's category
        /// </summary>
        public sealed override CommandCategory Category
        {
            get { return CommandCategories.CustomEnvironmentControl; }
        }

        public sealed override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        ///     The full ID of the command definition (including plug-in ID and name).  The ID for this command is <c>"EnvironmentControl.ZWave"</c>.
        /// </summary>
        public override string ID
        {
            get { return EnvironmentControlConstants.ZWaveCommandId; }
        }

        /// <summary>
        ///     The command's name as it will appear to be seen by the user.  The display name for this command is <c>"Z-Wave"</c> and the term should be translatable.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Z-Wave", "Environment Control"); }
        }

        /// <summary>
        ///     A short description of the command's behaviour the user.  The short description for this command is <c>"Transmit a Z-Wave code."</c> and the term should be translatable.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Transmit a Z-Wave code.", "Environment Control"); }
        }

        /// <summary>
        ///     A fuller description of the command's behaviour for the user.  The full description for this command is <c>"Transmit a Z-Wave code.  This command requires a Z-Wave environment control transmitter."</c> and the term should be translatable.
        /// </summary>
        public override string DisplayDescription
        {
            get { return StringTranslator.T("Transmit a Z-Wave code.  This command requires a Z-Wave environment control transmitter.", "Environment Control"); }
        }

        public override bool IsConfigured(Command command)
        {
            return GetDeviceId(command.Parameters) != 0;
        }

        public override TransmitterType GetTransmitterType(ParameterDictionary parameters)
        {
            return TransmitterType.ZWave;
        }

        public static ZWaveCommandType GetZWaveCommand(ParameterDictionary parameters)
        {
            return (ZWaveCommandType)parameters[ZWaveCommandParameterKey].Value;
        }

        public static void SetZWaveCommand(ParameterDictionary parameters, ZWaveCommandType value)
        {
            parameters[ZWaveCommandParameterKey].Value = value;
        }

        public static byte? GetDeviceId(ParameterDictionary parameters)
        {
            int rawValue = (int)parameters[DeviceIdParameterKey].Value;
            return rawValue == -1 ? default(byte?) : (byte)rawValue;
        }

        public static void SetDeviceId(ParameterDictionary parameters, byte? value)
        {
            parameters[DeviceIdParameterKey].Value = value.HasValue ? (int)value.Value : -1;
        }

        public static string ToValueId(byte genre, byte commandClass, byte instance, byte index, byte type)
        {
            return string.Join(",", new object[] { genre, commandClass, instance, index, type });
        }

        public static byte[] GetValueId(ParameterDictionary parameters)
        {
            return GetValueIdRaw(parameters).Split(',').Select(byte.Parse).ToArray();
        }

        public static string GetValueIdRaw(ParameterDictionary parameters)
        {
            return (string)parameters[ValueIdParameterKey].Value;
        }

        public static void SetValueId(ParameterDictionary parameters, string value)
        {
            parameters[ValueIdParameterKey].Value = value;
        }

        public static string GetLevel(ParameterDictionary parameters)
        {
            return (string)parameters[LevelParameterKey].Value;
        }

        public static void SetLevel(ParameterDictionary parameters, string value)
        {
            parameters[LevelParameterKey].Value = value;
        }

        protected sealed override IEnumerable<ParameterDefinition> TransmitterParameterDefinitions
        {
            get
            {
                yield return new EnumParameterDefinition<ZWaveCommandType>(ZWaveCommandParameterKey, ZWaveCommandType.DeviceValue);
                yield return new IntParameterDefinition(DeviceIdParameterKey, 0);
                yield return new StringParameterDefinition(ValueIdParameterKey, string.Empty);
                yield return new StringParameterDefinition(LevelParameterKey, string.Empty);
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "zwave.wmf";
        }

        protected ZWaveCommandDefinition()
        {
        }
    }
}
