/*
 * Drives the main menu: a play button that enters the garage, a music toggle, and optional
 * external buttons (next step, full version, more games, rate) laid out along the bottom. Which
 * buttons appear depends on the full-version and external-link settings. A hidden gesture reveals
 * every object whose name contains "CheatButton": four fingers, each inside a corner square, on
 * mobile, or a click in the corner square at the screen origin in the editor. Entering the page
 * flushes audio and unused assets before the background music plays loudly.
 */
namespace Assets.Scripts.Pages
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.CyneTec.Unity3D;
    using Assets.CyneTec.Unity3D.MoreGames;
    using Assets.CyneTec.Unity3D.NativePlugins;
    using Assets.CyneTec.Unity3D.Pages;
    using Assets.CyneTec.Unity3D.Popup;
    using UnityEngine;
    using Application = Assets.Scripts.Application;

    #endregion

    public class MainMenuPage : RewardablePageBase
    {
        #region Objects on Scene

        public UIButtonSimple NextStepButton;
        public UIButtonSimple FullVersionButton;
        public GameObject MoreGamesButton;
        public UIButtonLockable RateUsButton;
        public UISprite MusicButton;
        public UIButtonSimple PlayButton;
        public PageBase GaragePage;
        public GameObject NextStepPopupPrefab;

        #endregion


        #region Methods

        #region Cheats

        /// <summary>
        /// Side of each corner square, 10% of the screen height; for example, a 1080 px high screen
        /// gives 108 px squares.
        /// </summary>
        private readonly int _debugAreaWidth = (int)(Screen.height * 0.1f);
        private List<Rect> _cornerCoordinates = new List<Rect>();

        private void EnableCheatButtons()
        {
            Application.MediaPlayer.PlaySound("Complements/correct2");

            // Searches all loaded GameObjects, including inactive ones, because the target buttons
            // start inactive and a normal scene search would miss them.
            var objs = Resources.FindObjectsOfTypeAll(typeof (GameObject));
            foreach (var obj in objs)
            {
                var go = (GameObject)obj;
                if (go.name.Contains("CheatButton"))
                {
                    go.SetActive(true);
                }
            }
        }

        protected override void Update()
        {
            base.Update();

            if (UnityEngine.Application.isMobilePlatform)
            {
                bool cheatsEnabled = true;
                if (Input.touchCount == 4)
                {
                    foreach (Touch touch in Input.touches)
                    {
                        // FirstOrDefault returns an all-zero Rect when no corner contains the
                        // touch, so matching that value marks the gesture as invalid.
                        if (_cornerCoordinates.FirstOrDefault(c => c.Contains(touch.position)) == new Rect(0,0,0,0))
                        {
                            cheatsEnabled = false;
                        }
                    }
                    if (cheatsEnabled)
                    {
                        EnableCheatButtons();
                    }
                }
            }
            else if (UnityEngine.Application.isEditor && Input.GetMouseButtonDown(0))
            {
                if (_cornerCoordinates[0].Contains(Input.mousePosition))
                {
                    EnableCheatButtons();
                }
            }
        }

        protected override void Awake()
        {
            // The four squares sit at the screen corners in screen coordinates; index 0 is the
            // square at the origin, which the editor click test uses.
            _cornerCoordinates = new List<Rect>
                                 {
                                     new Rect(0, 0, _debugAreaWidth, _debugAreaWidth),
                                     new Rect(0, Screen.height - _debugAreaWidth, _debugAreaWidth, _debugAreaWidth),
                                     new Rect(Screen.width - _debugAreaWidth, Screen.height - _debugAreaWidth, _debugAreaWidth, _debugAreaWidth),
                                     new Rect(Screen.width - _debugAreaWidth, 0, _debugAreaWidth, _debugAreaWidth),
                                 };
            base.Awake();
        }

        #endregion

        protected override void Start()
        {
            base.Start();
            PlayButton.Click += GoToGarage;
            // When external links are disabled, the whole external button row is hidden; otherwise
            // the buttons are positioned and their click handlers attached.
            FullVersionButton.gameObject.SetActive(!Application.Current.IsFullVersion);

            if (!Application.Current.ShowExternalLinks)
            {
                Debug.Log("Do not show external");
                NextStepButton.gameObject.SetActive(false);
                FullVersionButton.gameObject.SetActive(false);
                MoreGamesButton.gameObject.SetActive(false);
                RateUsButton.gameObject.SetActive(false);
            }
            else
            {
                TuneExternalButtons();
            }
        }

        private void TuneExternalButtons()
        {
            PlaceButtons();
            FullVersionButton.Click += (sender, args) => ((Application)Application.Current).ShowFullVersionPromo(this);
            NextStepButton.Click += (sender, args) => ShowNextStepPromo();
            RateUsButton.Click += (sender, args) =>
            {
                INativePlugin nativePlugin = new NativePluginFactory().GetNativePlugin();
                nativePlugin.RateThisApp();
                RateUsButton.gameObject.SetActive(false);
                RateUsButton.gameObject.SetActive(true);
            };
        }

        /// <summary>
        /// Spreads the visible buttons evenly across a 1766-unit row centred on x = 0. With three
        /// buttons, each slot is about 588.67 wide and the centres fall at about -588.67, 0 and
        /// 588.67. With four buttons, the centres are at -662.25, -220.75, 220.75 and 662.25, all
        /// at y = -425.
        /// </summary>
        private void PlaceButtons()
        {
            List<GameObject> buttons;
            if (Application.Current.IsFullVersion)
            {
                buttons = new List<GameObject> { NextStepButton.gameObject, MoreGamesButton, RateUsButton.gameObject };
            }
            else
            {
                buttons = new List<GameObject> { NextStepButton.gameObject, FullVersionButton.gameObject, MoreGamesButton, RateUsButton.gameObject };
            }

            float buttonsWidth = 1766f / buttons.Count;
            float first = buttonsWidth / 2f;
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].transform.localPosition = new Vector3(first + i * buttonsWidth - 883, -425);
            }
        }

        /// <summary>
        /// Opens the next-step popup; confirming opens the free version of another app, and both
        /// buttons then navigate back.
        /// </summary>
        private void ShowNextStepPromo()
        {
            var popup = CreateSimpleImagePopUp(NextStepPopupPrefab);
            var yesButton = (UIButtonLockable)popup.YesButton;
            yesButton.Click += (o, eventArgs) =>
            {
                INativePlugin nativePlugin = new NativePluginFactory().GetNativePlugin();
                nativePlugin.ShowOtherApp(AppData.GetFreeVersionId("sightWords"));
                Application.NavigationController.GoBack();
            };
            var cancelButton = popup.CancelButton;
            cancelButton.Click += (o, eventArgs) =>
            {
                Application.NavigationController.GoBack();
            };
        }

        /// <summary>
        /// Toggles the stored music flag first, then plays or stops the music and updates the icon
        /// from the new value.
        /// </summary>
        public void SwitchBackgroundMusic()
        {
            Application.MediaPlayer.SwitchEnableBackgroundMusic();

            if (Application.MediaPlayer.EnableBackgroundMusic)
            {
                Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
            }
            else
            {
                Application.MediaPlayer.StopBackgroundMusic();
            }

            MusicButton.spriteName = Application.MediaPlayer.EnableBackgroundMusic ? "music" : "music_no";
        }

        #region Overrides

        /// <summary>
        /// Stops and finalizes leftover audio, then unloads unused assets and forces a garbage
        /// collection before restarting loud menu music.
        /// </summary>
        public override void OnNavigatedTo(object arg)
        {
            Application.MediaPlayer.StopAllSounds();
            Application.MediaPlayer.StopAllSoundEffects();
            Application.MediaPlayer.Finalize();
            Resources.UnloadUnusedAssets(); 
            GC.Collect();
            MusicButton.spriteName = Application.MediaPlayer.EnableBackgroundMusic ? "music" : "music_no";
            Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
            Application.MediaPlayer.MakeBackgroundMusicLoud();
            base.OnNavigatedTo(arg);
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();

            Application.MediaPlayer.StopAllSounds();
            Application.MediaPlayer.StopAllSoundEffects();
            Application.MediaPlayer.Finalize();
        }

        private void GoToGarage(object sender, EventArgs eventArgs)
        {
            Application.NavigationController.NavitageTo(GaragePage, new GarageEnterArgs { EnterMode = GarageEnterArgs.GarageEnterMode.TommyPresentMode });
        }

        #endregion

        #endregion
}
}
