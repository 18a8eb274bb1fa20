/*
 * Decides whether the platform features a set of commands asks for are available on a platform,
 * and whether they are set up for the current user. Required features come from commands whose
 * definition is RequiredFeatureCommandDefinition, each mapped to one PlatformFeature. Both checks
 * pass when any one required feature passes, and they return the caller's resultForNoRequirements
 * when there are none. Availability depends only on the platform's plug-in set.
 * IsFeatureConfigured first requires availability on the running platform, then reads the user's
 * and the computer's settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Settings;

namespace SyreVan.Grids.Grid3.Framework.Platform
{
    public class PlatformFeatureService : IPlatformFeatureService
    {
        /// <summary>
        /// Access method types that count as switch access for ScanningAccess; only the user's
        /// enabled methods are matched against this set.
        /// </summary>
        private static readonly HashSet<UserAccessMethodType> _switchAccessMethods = new() { UserAccessMethodType.Scanning, UserAccessMethodType.TwoStep, UserAccessMethodType.Hierarchical }; //i.e. these are "standard" switch access methods

        public static bool AreFeaturesAvailableOnPlatform(IEnumerable<Command> commands, PlatformType platform, bool resultForNoRequirements)
        {
            return AreFeaturesAvailableOnPlatform(GetRequiredFeatures(commands), platform, resultForNoRequirements);
        }

        public static bool AreFeaturesAvailableOnPlatform(IEnumerable<PlatformFeature> requiredFeatures, PlatformType platform, bool resultForNoRequirements)
        {
            // Null or empty features return resultForNoRequirements; otherwise one available
            // feature is enough. For example, [Eaze, Broadband] on a Desktop platform passes
            // through Eaze alone.
            return (requiredFeatures == null || !requiredFeatures.Any()) ? resultForNoRequirements : requiredFeatures.Any(f => IsFeatureAvailableOnPlatform(f, platform));
        }

        public static bool IsFeatureAvailableOnPlatform(PlatformFeature feature, PlatformType platform)
        {
            // Only IOS or Desktop comes out of this mapping; every platform other than IOS becomes
            // Desktop.
            var plugInSet = PlatformTypeToEnabledPlugInSet(platform);

            // Each case ORs the plug-in sets that support the feature and tests with HasFlag,
            // which is true when all bits of the platform's set lie inside that mask. For example,
            // Desktop passes FileExchange because its mask includes Desktop.
            switch (feature)
            {
                case PlatformFeature.EyeGaze:
                case PlatformFeature.TouchScreenMulti:
                case PlatformFeature.ScanningAccess:
                case PlatformFeature.MouseEmulation:
                case PlatformFeature.InTouch:
                case PlatformFeature.AcceptOrCancel:
                    return (EnabledPlugInSet.Desktop | EnabledPlugInSet.Medicare | EnabledPlugInSet.MedicareBionics).HasFlag(plugInSet);

                case PlatformFeature.TouchScreen:
                    return (EnabledPlugInSet.Desktop | EnabledPlugInSet.MedicareBionics).HasFlag(plugInSet) || (EnabledPlugInSet.Desktop | EnabledPlugInSet.Medicare | EnabledPlugInSet.MedicareBionics).HasFlag(plugInSet);

                case PlatformFeature.FileExchange:
                    return (EnabledPlugInSet.Desktop | EnabledPlugInSet.Medicare | EnabledPlugInSet.MedicareBionics).HasFlag(plugInSet);

                case PlatformFeature.IrReadyEnvironmentControl:
                    return (EnabledPlugInSet.Desktop | EnabledPlugInSet.MedicareBionics).HasFlag(plugInSet);

                case PlatformFeature.PhotoViewAccess:
                    return (EnabledPlugInSet.Desktop | EnabledPlugInSet.MedicareBionics).HasFlag(plugInSet);

                case PlatformFeature.GridPad:
                    return (EnabledPlugInSet.Desktop | EnabledPlugInSet.MedicareBionics).HasFlag(plugInSet) || (EnabledPlugInSet.Desktop | EnabledPlugInSet.Medicare | EnabledPlugInSet.MedicareBionics).HasFlag(plugInSet);

                case PlatformFeature.Eaze:
                    // Eaze is the one case whose mask lists both Desktop and IOS.
                    return (EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS).HasFlag(plugInSet);

                case PlatformFeature.AccessibilityCommands:
                    return (EnabledPlugInSet.Desktop | EnabledPlugInSet.Medicare | EnabledPlugInSet.MedicareBionics).HasFlag(plugInSet);

                case PlatformFeature.Broadband:
                    return (EnabledPlugInSet.IOS).HasFlag(plugInSet);

                default:
                    // Unknown features are logged and treated as unavailable, which also makes
                    // IsFeatureConfigured return false for them.
                    Logger.Instance.Warn($"Unknown {nameof(PlatformFeature)} {feature} in {nameof(IsFeatureAvailableOnPlatform)}. Assume that it's not available!");
                    return false;
            }
        }

        public bool AreFeaturesConfigured(IEnumerable<Command> commands, CultureInfo culture, bool resultForNoRequirements)
        {
            var requiredFeatures = GetRequiredFeatures(commands);
            // Same rule as AreFeaturesAvailableOnPlatform, but each feature is checked against the
            // running platform and this user's settings. The culture is passed along but not read
            // by IsFeatureConfigured here.
            return (requiredFeatures == null || !requiredFeatures.Any()) ? resultForNoRequirements : requiredFeatures.Any(f => IsFeatureConfigured(f, culture));
        }

        public virtual bool IsFeatureConfigured(PlatformFeature feature, CultureInfo culture)
        {
            // A feature not available on the running platform is never reported as configured.
            if (IsFeatureAvailableOnPlatform(feature, PlatformUtility.PlatformType))
            {
                // A deferred query, re-run over the user's enabled access methods by each Any
                // below.
                var enabledDesignatedUserAccessMethods = GridApp.User.Settings.AccessSettings.AccessMethods.Where(m => m.IsEnabled);

                switch (feature)
                {
                    case PlatformFeature.EyeGaze:
                        return enabledDesignatedUserAccessMethods.Any(m => m.Type == UserAccessMethodType.EyeGaze);

                    case PlatformFeature.TouchScreenMulti:
                        return enabledDesignatedUserAccessMethods.Any(m => m.Type == UserAccessMethodType.TouchScreen);

                    case PlatformFeature.AcceptOrCancel:
                        // Matches any enabled screen-based method whose selection is
                        // AcceptOrCancel, whatever its type.
                        return enabledDesignatedUserAccessMethods.Any(m => m is ScreenAccessMethodBase screenMethod && screenMethod.SelectionMethod == ScreenSelectionMethod.AcceptOrCancel);

                    case PlatformFeature.ScanningAccess:
                        // Needs both a switch adapter whose type isn't None and an enabled method
                        // from the switch set above.
                        return (GridApp.ComputerSettings.AccessDevicesSettings.Switches.AdapterType == SwitchAdapterType.None) ? false : enabledDesignatedUserAccessMethods.Any(m => _switchAccessMethods.Contains(m.Type));

                    case PlatformFeature.MouseEmulation:
                        return enabledDesignatedUserAccessMethods.Any(m => m.Type == UserAccessMethodType.MouseEmulation);

                    case PlatformFeature.InTouch:
                        return enabledDesignatedUserAccessMethods.Any(m => m.Type == UserAccessMethodType.InTouch);

                    case PlatformFeature.FileExchange:
                        var settings = GridApp.User.Settings.EmailSettings;
                        // Requires an email provider other than None and a non-empty incoming user
                        // name.
                        return (settings.EmailProvider != EmailProvider.None && !string.IsNullOrEmpty(settings.Incoming.User));

                    case PlatformFeature.IrReadyEnvironmentControl:
                        return GridApp.EnvironmentControlSettings.Transmitters.Any(t => t.IsEnabled);

                    case PlatformFeature.GridPad:
                        return !string.IsNullOrEmpty(GridApp.User.Settings.GridPhoneSettings.Address);

                    case PlatformFeature.AccessibilityCommands:
                        // Reported as not configured even when it is available.
                        return false;

                    // Reached by TouchScreen, PhotoViewAccess, Eaze and Broadband, for which
                    // availability alone counts.
                    default:
                        return true; //assume other items to be true
                }
            }
            else
            {
                return false;
            }
        }

        private static IEnumerable<PlatformFeature> GetRequiredFeatures(IEnumerable<Command> commands)
        {
            // Returns null when commands is null, which the callers treat like no requirements.
            // Duplicates are removed, and the lazy query runs again for each Any the callers
            // apply.
            return commands?.Where(c => c.CommandDefinition == RequiredFeatureCommandDefinition.Instance).Select(c => RequiredFeatureCommandDefinition.GetPlatformFeature(c.Parameters)).Distinct();
        }

        private static EnabledPlugInSet PlatformTypeToEnabledPlugInSet(PlatformType platform)
        {
            return platform switch
            {
                PlatformType.IOS => EnabledPlugInSet.IOS,
                _ => EnabledPlugInSet.Desktop
            };
        }
    }
}
