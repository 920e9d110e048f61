/*
 * Holds the on/off flags for music, sound and vibration and stores them as bools keyed by
 * SettingsParameter through GameDataRepository. The constructor first seeds or loads the stored
 * values, then raises one SettingEvent per flag so listeners start with the current state. It then
 * subscribes to the three UI button events, and each click flips its flag, saves it and raises the
 * matching change event.
 */
using System;
using UnityEngine;

namespace Core
{
    public class SettingsController : Settings<SettingsParameter,bool>
    {
        private readonly GameDataRepository<SettingsParameter> _dataRepository=new GameDataRepository<SettingsParameter>();
        private bool _isMusicEnabled = true;
        private bool _isSoundEnabled = true;
        private bool _isVibroEnabled = true;


        public SettingsController()
        {
            // On the first launch nothing is loaded, so all three settings keep their default of
            // true; the defaults and the flag are stored so later launches read the stored values.
            if (!GameDataRepository<GameModeEvent>.GetBool(GameModeEvent.FirstLaunch))
            {
                GameDataRepository<GameModeEvent>.SaveBool(GameModeEvent.FirstLaunch,true);
                SaveParameter(SettingsParameter.Music, _isMusicEnabled);
                SaveParameter(SettingsParameter.Sound, _isSoundEnabled);
                SaveParameter(SettingsParameter.Vibro, _isVibroEnabled);

            }
            else
            {
                _isMusicEnabled = LoadParameter(SettingsParameter.Music);
                _isSoundEnabled = LoadParameter(SettingsParameter.Sound);
                _isVibroEnabled = LoadParameter(SettingsParameter.Vibro);
                
            }
            
            // These raises run after either branch, so subscribers receive every flag's current
            // value once at construction, before any click.
            GameEventsSystem<SettingEvent, bool>.Instance.Raise(SettingEvent.IsMusicEnabledValueChanged, _isMusicEnabled);
            GameEventsSystem<SettingEvent, bool>.Instance.Raise(SettingEvent.IsSoundEnabledValueChanged, _isSoundEnabled);
            GameEventsSystem<SettingEvent, bool>.Instance.Raise(SettingEvent.IsVibroEnabledValueChanged, _isVibroEnabled);
            
            
            GameEventsSystem<UIEvents,bool>.Instance.Subscribe(UIEvents.MusicButtonClicked,b =>
            {
                // The toggle ignores the event payload b and uses only the stored flag, so a first
                // click on true gives false.
                _isMusicEnabled = !_isMusicEnabled;
                // The value is saved before the event is raised, so storage already holds the new
                // value when listeners run.
                SaveParameter(SettingsParameter.Music, _isMusicEnabled);
                GameEventsSystem<SettingEvent, bool>.Instance.Raise(SettingEvent.IsMusicEnabledValueChanged, _isMusicEnabled);
            }, true);
            GameEventsSystem<UIEvents,bool>.Instance.Subscribe(UIEvents.SoundsButtonClicked,b => 
            {
                _isSoundEnabled = !_isSoundEnabled;
                SaveParameter(SettingsParameter.Sound, _isSoundEnabled);
                GameEventsSystem<SettingEvent, bool>.Instance.Raise(SettingEvent.IsSoundEnabledValueChanged, _isSoundEnabled);
            }, true);
            GameEventsSystem<UIEvents,bool>.Instance.Subscribe(UIEvents.VibroButtonClicked,b=>
            {
                _isVibroEnabled = !_isVibroEnabled;
                SaveParameter(SettingsParameter.Vibro, _isVibroEnabled);
                GameEventsSystem<SettingEvent, bool>.Instance.Raise(SettingEvent.IsVibroEnabledValueChanged, _isVibroEnabled);
            }, true);
        }

        /// <summary>
        /// Save and Load both go through the static repository calls keyed by the enum value, so
        /// each setting round-trips under one key.
        /// </summary>
        public void SaveParameter(SettingsParameter param, bool value)
        {
            GameDataRepository<SettingsParameter>.SaveBool(param, value);
        }

        public bool LoadParameter(SettingsParameter param)
        {
            return GameDataRepository<SettingsParameter>.GetBool(param);
        }

      
    }
}
