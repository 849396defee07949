/*
 * Fills a settings menu from the stored player settings and writes the menu's choices back. Start
 * runs the database coroutine with Init as its completion callback. Init pairs each slider with
 * the text it should show, turning booleans into "是" or "否", and selects the matching entry.
 * Comfirm builds a new Setting from the labels currently shown, and Cancel reloads the sliders
 * from the stored setting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Dordaria.Core;

namespace Dordaria.Other
{
    public class SettingMenuManager : MonoBehaviour
    {
        public CustomSlider battle_UI_mode_CustomSlider;
        public CustomSlider frameStyle_CustomSlider;
        public CustomSlider resolution_CustomSlider;
        public CustomSlider skipturorail_CustomSlider;
        public CustomSlider showUIhelper_CustomSlider;

        void Start()
        {
            // Init is passed as the callback, so the sliders are filled once StartGetSetting calls
            // it rather than straight away.
            StartCoroutine(GlobalConstants.DataBase.StartGetSetting(Init));
        }

        /// <summary>
        /// 读取玩家设置
        /// </summary>
        public void Init()
        {
            GlobalConstants.Setting playerSetting = GlobalConstants.PlayerSetting;

            // The collection initializer adds by key, so every slider field must be a distinct
            // non-null object or building the dictionary throws.
            Dictionary<CustomSlider, string> pairs = new Dictionary<CustomSlider, string>
            {
                { battle_UI_mode_CustomSlider, playerSetting.UiStyle},
                { frameStyle_CustomSlider, playerSetting.FrameStyle},
                { resolution_CustomSlider, playerSetting.Resolution},
                { skipturorail_CustomSlider, playerSetting.SkipTutorial== false?"否":"是"},
                { showUIhelper_CustomSlider, playerSetting.ShowUIhelper==false?"否":"是"}
            };

            foreach (var pair in pairs)
            {
                // The position of the saved label among the slider's own texts becomes its index,
                // which ChangeText then displays.
                pair.Key.Idx = pair.Key.availabletext.IndexOf(pair.Value);
                pair.Key.ChangeText(pair.Key.Idx);
            }
        }

        /// <summary>
        /// Settings are rebuilt from the labels the sliders currently show; InfoStyle, the AI
        /// difficulty and the match mode are carried over unchanged and language is always reset to CN.
        /// </summary>
        public void Comfirm()
        {
            // 更新当前玩家设置
            GlobalConstants.PlayerSetting = new GlobalConstants.Setting
            {
                SkipTutorial = skipturorail_CustomSlider.text.text == "是" ? true : false,
                ShowUIhelper = showUIhelper_CustomSlider.text.text == "是" ? true : false,
                InfoStyle = GlobalConstants.PlayerSetting.InfoStyle,
                Difficulty = GlobalConstants.PlayerSetting.Difficulty,
                match_type = GlobalConstants.PlayerSetting.match_type,
                UiStyle = battle_UI_mode_CustomSlider.text.text,
                FrameStyle = frameStyle_CustomSlider.text.text,
                Resolution = resolution_CustomSlider.text.text,
                language = GlobalConstants.LanguageSetting.CN,
            };
        }

        /// <summary>
        /// Re-reads PlayerSetting into the sliders, dropping any changes that Comfirm has not
        /// stored.
        /// </summary>
        public void Cancel()
        {
            Init();
        }
    }
}
