/*
 * Base for objects tied to one TemporarySetting. Construction adds the instance to the shared
 * TemporarySettings list and disposal removes it, so the list holds the live instances that
 * TemporarySettings.Reset walks.
 */
namespace SyreVan.Grids.Input
{
    using System;
    using SyreVan.ComponentModel;
    using SyreVan.Grids.Storage.PlugIns.Access;

    public abstract class TemporarySettingWatcher : DisposableBase
    {
        public TemporarySetting Setting { get; }

        protected readonly TemporarySettings _settings;

        protected TemporarySettingWatcher(TemporarySettings settings, TemporarySetting setting)
        {
            Setting = setting;
            _settings = settings;

            _settings.Add(this);
        }

        protected override void OnDispose()
        {
            if (_settings.Contains(this))
            {
                _settings.Remove(this);
            }
        }

        /// <summary>
        /// Called for each entry by TemporarySettings.Reset.
        /// </summary>
        public abstract void Reset();
    }
}
