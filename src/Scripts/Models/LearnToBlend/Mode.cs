/*
 * Settings for one mode, plus a static registry of all modes. Modes must be filled before
 * CurrentModeType is set, which finds the matching mode. NextMode returns the mode after the
 * current one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.LearnToBlend
{
    public class Mode
    {
        public ModeType ModeType;

        // Sounds.
        public AudioClip SoundEffectOnMoving;
        public bool IsAudioClipLooped;
        public string HintVoiceName;

        // Actions.
        public Action BridgeCrossedAction;
        public Action AfterTommyPressedAction;

        public bool SayLettersSeparated;

        //Animations
        public string AnimationName;
        public int AnimationDuration;

        // All modes.
        public static List<Mode> Modes;


        private static ModeType _currentModeType;
        public static Mode CurrentMode { get; private set; }

        public static ModeType CurrentModeType
        {
            get { return _currentModeType; }
            set
            {
                _currentModeType = value;
                // Find yields null when no mode has this type.
                CurrentMode = Modes.Find(m => m.ModeType == _currentModeType);
            }
        }

        public static Mode NextMode(bool enableCycle = false)
        {
            var currentModeIndex = Modes.IndexOf(CurrentMode);
            // With three modes, the third returns null, or the first when enableCycle is true. A
            // current mode absent from the list gives index -1, and so the first mode.
            if (currentModeIndex >= Modes.Count - 1)
            {
                if (enableCycle)
                    return Modes[0];

                return null;
            }
            return Modes[currentModeIndex + 1];
        }
    }
}
