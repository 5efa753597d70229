/*
 * Exposes the app's saved settings and progress as typed properties, each bound to one string key
 * from the region below. Every getter asks GetValueOrDefault for its key with a fixed default and
 * casts the result to the property's type. Every setter passes the new value to Save under that
 * same key. The class keeps no fields of its own, so every read goes back to the base class
 * storage.
 */
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.LocalStorage;
using Assets.Scripts.Models.Rewards;

namespace Assets.Scripts
{
    public class OptionsProvider : OptionsProviderBase
    {
        #region Storage keys

        /// <summary>
        /// The storage keys are the string values, not the constant names. Several differ from
        /// their property names; for example, MagicalForest_HintHandPotFinished reads
        /// Act5_Tutorial2Finished. Editing a string here makes the property look up a different
        /// key, so values saved under the old string are no longer read.
        /// </summary>
        private const string EnableBackgroundMusicName = "EnableBackgroundMusic";
        private const string TutorialIsFinishedName = "TutorialIsFinishedName";
        private const string CurrentWordIndexName = "CurrentWordIndexName";
        private const string ModePassCountName = "ModePassCountName";

        private const string LearnToBlend_PassedLevelsCountToRewardName = "LearnToBlend_PassedLevelsCountToReward";
        private const string TryReading_PassedLevelsCountToRewardName = "TryReading_PassedLevelsCountToReward";
        private const string MakeWordsUnknownLettersCountName = "MakeWordsUnknownLettersCount";
        private const string MakeWords_PassedLevelsCountToRewardName = "MakeWords_PassedLevelsCountToReward";
        private const string Baseball_PassedLevelsCountToRewardName = "Baseball_PassedLevelsCountToReward";

        private const string Tutorial2FinishedName = "Act5_Tutorial2Finished";
        private const string FireworkIndexName = "Act5_FireworkIndex";
        private const string CurrentTimeToCrumbleName = "CurrentTimeToCrumble";
        
        private const string RocketHandHintLetterShowedName = "Rocket_TutorialLetterFinished";
        private const string RocketHandHintAssembleShowedName = "Rocket_TutorialAssembleFinished";
        private const string RocketIntroVoicePlayedName = "Rocket_IntroVoicePlayed";
        private const string Rocket_PassedLevelsCountToRewardName = "Rocket_PassedLevelsCountToReward";
        private const string WorkshopHandHintShowedName = "Workshop_TutorialFinished";

        private const string RewardsWasResettedName = "RewardsWasResetted";
        private const string BlueprintsPlayIntroName = "BlueprintsPlayIntro";
        private const string RewardsAssembleInfoName = "RewardsAssembleInfo";
        /// <summary>
        /// The garage list is stored under the bare key Garage. Every key in this region must stay
        /// distinct, since two properties sharing a key would read and overwrite each other's
        /// value.
        /// </summary>
        private const string RewardsGarageListName = "Garage";
        private const string RewardInWorkshopIdName = "RewardInWorkshopID";

        #endregion

        public bool EnableBackgroundMusic
        {
            // Defaults to true, so music counts as enabled until a false is saved. The cast
            // unboxes the stored object, so a value of another type under this key would throw
            // InvalidCastException.
            get { return (bool) GetValueOrDefault(EnableBackgroundMusicName, true); }
            set { Save(EnableBackgroundMusicName, value); }
        }

        public bool TutorialIsFinished
        {
            get { return (bool)GetValueOrDefault(TutorialIsFinishedName, false); }
            set { Save(TutorialIsFinishedName, value); }
        }

        public int CurrentWordIndex
        {
            // Starts at 0 when nothing is stored, and nothing here checks the value against any
            // word list's range.
            get { return (int)GetValueOrDefault(CurrentWordIndexName, 0); }
            set { Save(CurrentWordIndexName, value); }
        }

        public int ModesPassedCount
        {
            get { return (int)GetValueOrDefault(ModePassCountName, 0); }
            set { Save(ModePassCountName, value); }
        }

        #region Activity 2 & 3, 6 and 7

        public int LearnToBlend_PassedLevelsCountToReward
        {
            get { return (int)GetValueOrDefault(LearnToBlend_PassedLevelsCountToRewardName, 0); }
            set { Save(LearnToBlend_PassedLevelsCountToRewardName, value); }
        }

        public int TryReading_PassedLevelsCountToReward
        {
            get { return (int)GetValueOrDefault(TryReading_PassedLevelsCountToRewardName, 0); }
            set { Save(TryReading_PassedLevelsCountToRewardName, value); }
        }

        public int MakeWordsUnknownLettersCount
        {
            // Unlike the other counters, this one defaults to 1 rather than 0.
            get { return (int)GetValueOrDefault(MakeWordsUnknownLettersCountName, 1); }
            set { Save(MakeWordsUnknownLettersCountName, value); }
        }

        public int MakeWords_PassedLevelsCountToReward
        {
            get { return (int)GetValueOrDefault(MakeWords_PassedLevelsCountToRewardName, 0); }
            set { Save(MakeWords_PassedLevelsCountToRewardName, value); }
        }

        #endregion

        public int Baseball_PassedLevelsCountToReward
        {
            // BaseballPage reads and writes this value through the GetPassedLevelsCount and
            // SavePassedLevelsCount delegates it assigns in Awake.
            get { return (int)GetValueOrDefault(Baseball_PassedLevelsCountToRewardName, 0); }
            set { Save(Baseball_PassedLevelsCountToRewardName, value); }
        }

        public bool MagicalForest_HintHandPotFinished
        {
            get { return (bool)GetValueOrDefault(Tutorial2FinishedName, false); }
            set { Save(Tutorial2FinishedName, value); }
        }

        public int FireworkIndex
        {
            get { return (int) GetValueOrDefault(FireworkIndexName, 0); }
            set { Save(FireworkIndexName, value); }
        }

        public int СurrentTimeToCrumble
        {
            // Defaults to 25 when no value has been saved.
            get { return (int) GetValueOrDefault(CurrentTimeToCrumbleName, 25); }
            set { Save(CurrentTimeToCrumbleName, value); }
        }

        #region Act6 properties

        /// <summary>
        /// Stays false until something saves true, and nothing in this class resets it.
        /// </summary>
        public bool RocketHandHintLetterShowed
        {
            get { return (bool)GetValueOrDefault(RocketHandHintLetterShowedName, false); }
            set { Save(RocketHandHintLetterShowedName, value); }
        }

        public bool RocketHandHintAssembleShowed
        {
            get { return (bool) GetValueOrDefault(RocketHandHintAssembleShowedName, false); }
            set { Save(RocketHandHintAssembleShowedName, value); }
        }

        public bool RocketIntroVoicePlayed
        {
            get { return (bool) GetValueOrDefault(RocketIntroVoicePlayedName, false); }
            set { Save(RocketIntroVoicePlayedName, value); }
        }

        public int Rocket_PassedLevelsCountToReward
        {
            get { return (int)GetValueOrDefault(Rocket_PassedLevelsCountToRewardName, 0); }
            set { Save(Rocket_PassedLevelsCountToRewardName, value); }
        }

        #endregion

        #region Workshop properties act7

        public bool WorkshopHandHintShowed
        {
            get { return (bool) GetValueOrDefault(WorkshopHandHintShowedName, false); }
            set { Save(WorkshopHandHintShowedName, value); }
        }

        #endregion

        #region Rewards

        public bool RewardsWasResetted
        {
            // GameMenuPage shows the garage button when this flag is set, even if the garage is
            // empty.
            get { return (bool)GetValueOrDefault(RewardsWasResettedName, false); }
            set { Save(RewardsWasResettedName, value); }
        }

        public bool BlueprintsPlayIntro
        {
            // Defaults to true, so the intro stays pending until false is saved.
            get { return (bool) GetValueOrDefault(BlueprintsPlayIntroName, true); }
            set { Save(BlueprintsPlayIntroName, value); }
        }

        public string RewardsAssembleInfo
        {
            // The three reward strings default to null rather than to an empty string, so readers
            // must handle null before using them.
            get { return (string) GetValueOrDefault(RewardsAssembleInfoName, null); }
            set { Save(RewardsAssembleInfoName, value); }
        }

        public string RewardsGarageList
        {
            get { return (string)GetValueOrDefault(RewardsGarageListName, null); }
            set { Save(RewardsGarageListName, value); }
        }

        public string RewardInWorkshopId
        {
            get { return (string) GetValueOrDefault(RewardInWorkshopIdName, null); }
            set { Save(RewardInWorkshopIdName, value); }
        }

        #endregion
    }
}
