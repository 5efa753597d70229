/*
 * Shows the reward toys in two rooms, a garage and a backyard, that sit side by side in one layout
 * slid sideways to change the view. OnNavigatedTo sets up the scene at once for the given enter
 * mode, and OnNavigatedToCompleted then starts the timed part: the hint that points at the other
 * room, presenting a new toy, or an intro that leads on to the next page or to the play button.
 * Rooms change through the two part buttons or a horizontal swipe, and AnimateToRoom lets only one
 * slide run at a time. OnNavigatedFrom stops audio, clears per-visit state and cancels the
 * animations and hints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Assets.CyneTec.Unity3D.Input;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using Assets.CyneTec.Unity3D.Timer;
using Assets.Scripts.Models.Rewards;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.Pages
{
    public class RewardsGaragePage : RewardablePageBase
    {
        private RewardsDataManager _dataManager;
        public List<GarageToy> Toys;
        public GarageTommy Tommy;

        public GameObject GoSelectToysButton;
        public Animator GoSelectToysButtonAnimator;

        public UIButtonLockable ResetButton;

        public Material GrayscaleMaterial;

        public UIButtonSimple GoToGaragePartButton;
        public UIButtonSimple GoToBackyardPartButton;

        public GameObject Garage;
        public GameObject Backjard;

        /// <summary>
        /// Stays true until the "assembled all" sound has played once; PresentNewToy sets it back
        /// to true when a toy arrives while the garage is not full, so the sound can play again
        /// later.
        /// </summary>
        private bool _sayAboutGarageFull = true;
        /// <summary>
        /// Cleared once the intro voice has played, and nothing in this class sets it back, so
        /// later visits skip the voice.
        /// </summary>
        private bool _playVoiceIntro = true;
        private GarageEnterArgs _enterMode;
        /// <summary>
        /// Set only in NewToyAppearingMode; DrawToysWithoutNew hides the matching toy until
        /// PresentNewToy reveals it, and both PresentNewToy and OnNavigatedFrom clear it.
        /// </summary>
        private string _newToyId;
        private GarageToy _newToyObject;

        public TapHandHint TapHintHand;
        private RepeatHint _repeatButtonPlayHint;
        /// <summary>
        /// These two flags are set when the room hint fires; ShowGoToRoomHint checks them, and
        /// OnNavigatedFrom does not clear them, so each direction's hint plays once per page
        /// instance.
        /// </summary>
        private bool _goToGarageHintPlayed;
        private bool _goToBackyardHintPlayed;
        /// <summary>
        /// Created once in Awake and set not to stop or be destroyed on disable, so it lives across
        /// visits and is stopped explicitly instead.
        /// </summary>
        private DispatcherTimer _goToRoomHintTimer;

        public GameObject PageLayout;

        public PointerManipulationReporter PointerManipulationReporter;
        public PageBase GameMenuPage;
        public PageBase SelectBlueprintsPage;

        /// <summary>
        /// Target of the play button, chosen by UpdateNextPage from the current reward.
        /// </summary>
        private PageBase _nextPage;
        /// <summary>
        /// Id of the one pointer followed for swipe detection, with its start position; null means
        /// no pointer is being followed.
        /// </summary>
        private int? _activPointerId;
        private Vector3 _startManipulationPosition;
        /// <summary>
        /// Updated by the GoTo and AnimateTo methods before any slide begins, so hints and swipes
        /// read the room being moved to.
        /// </summary>
        private Room _currentRoom;
        /// <summary>
        /// True while a room slide runs; it blocks further slides and swipes, and the storyboard's
        /// Completed handler clears it.
        /// </summary>
        private bool _isRoomNavigationRun;
        private Storyboard _storyboard;

        /// <summary>
        /// Wires every handler once for the page's lifetime and calls base.Awake last.
        /// </summary>
        protected override void Awake()
        {
           

            ResetButton.Click += (sender, args) => ShowPopUp();

            GoSelectToysButton.GetComponent<UIButtonSimple>().Click +=
                (sender, args) =>
                {
                    ApplicationBase.NavigationController.NavitageTo(_nextPage);
                    // Runs after navigation, so the page kept at the end of the stack is whichever
                    // one is last after NavitageTo.
                    RemovePagesToMain();
                };

            // The callback aims the tap hand at the play button, plays it, and returns 1.5 seconds
            // to RepeatHint.
            _repeatButtonPlayHint = new RepeatHint(TapHintHand.gameObject, TimeSpan.FromSeconds(3f),
                TimeSpan.FromSeconds(5f), 3, () =>
                {
                    TapHintHand.Init(new Vector2(0.5f, 0.5f), GoSelectToysButton.transform.position,
                        TimeSpan.FromSeconds(1f), false);
                    TapHintHand.Play();
                    return TimeSpan.FromSeconds(1.5);
                });

            // A single tick comes 2 seconds after Begin, so the hint follows only if the player
            // stays put that long.
            _goToRoomHintTimer = gameObject.AddComponent<DispatcherTimer>();
            _goToRoomHintTimer.StopOnDisable = false;
            _goToRoomHintTimer.DestroyOnDisable = false;
            _goToRoomHintTimer.Interval = TimeSpan.FromSeconds(2);
            // One handler for every visit: the hint points away from the room the player is in.
            _goToRoomHintTimer.Tick += (sender, args) =>
            {
                if (_currentRoom == Room.Garage)
                {
                    _goToBackyardHintPlayed = true;
                    PlayGoToBackyardHint();
                }
                else
                {
                    _goToGarageHintPlayed = true;
                    PlayGoToGarageHint();
                }
            };

            PointerManipulationReporter.Manipulated += OnManipulateReport;

            GoToGaragePartButton.Click += (o, e) =>
            {
                // Stopping the hint after starting the slide keeps the hand and voice from
                // pointing to the room already being entered.
                AnimateToGarage(TimeSpan.FromSeconds(0));
                StopGoToRoomHint();
            };

            GoToBackyardPartButton.Click += (o, e) =>
            {
                AnimateToBackjard(TimeSpan.FromSeconds(0));
                StopGoToRoomHint();
            };

            base.Awake();
        }

        /// <summary>
        /// Opens a Yes/No popup on the active page; No only goes back, and Yes wipes the rewards.
        /// </summary>
        private void ShowPopUp()
        {

            var popup = ApplicationBase.NavigationController.ActivPage().CreatePopUp();
            popup.SetButtonsCount(2, false);
            popup.Depth = 40;
            popup.SetTitle(string.Empty);
            popup.SetMessage("Are you sure you want to reset your rewards?");
            popup.SetOkButtonLable("Yes");
            popup.SetCancelButtonLable("No");
            var cancelButton = popup.CancelButton.GetComponent<UIButtonSimple>();
            cancelButton.Click += (o, e) => ApplicationBase.NavigationController.GoBack();


            var okButton = popup.OkButton.GetComponent<UIButtonSimple>();
            okButton.Click += (o, e) =>
            {
               
                // The button turns gray before the data is reset, and RewardsWasResetted keeps
                // ShowResetButtonIfNeed from hiding it later on an empty garage.
                MakeResetButtonGray();
                DisappearToysAnimating();
                ResetToys();
                Application.AppOptions.RewardsWasResetted = true;
                RemovePagesToMain();
                // Trimming the stack comes before GoBack, so GoBack acts on the shortened stack.
                ApplicationBase.NavigationController.GoBack();
            };
        }

        //remove pages of rewards
        private void RemovePagesToMain()
        {
            // Keeps the first page and the last page and removes everything between, going from
            // the highest index down so lower indexes stay valid. Example: [Main, A, B, Garage]
            // with Count 4 removes index 2 then index 1, leaving [Main, Garage] with
            // CurrentPageIndex 1. With two pages or fewer, nothing is removed.
            for (int i = NavigationController.Pages.Count - 2; i >= 1; i--)
            {
                NavigationController.Pages.RemoveAt(i);
            }
            NavigationController.CurrentPageIndex = NavigationController.Pages.Count - 1;
        }
        
        /// <summary>
        /// An empty garage that was never reset hides the button whatever show says. Otherwise show
        /// decides visibility, and a shown button is gray and untappable when the garage data is
        /// empty and colorful when it has toys. Example: after a reset the garage is empty and
        /// RewardsWasResetted is true, so the button shows gray.
        /// </summary>
        private void ShowResetButtonIfNeed(bool show)
        {
            if (RewardsDataManager.Instance.IsGarageEmpty&&!Application.AppOptions.RewardsWasResetted)
            {
                ResetButton.gameObject.SetActive(false);
                return;
            }
            ResetButton.gameObject.SetActive(show);
            if (show)
            {
                if (RewardsDataManager.Instance.IsGarageEmpty)
                {
                    MakeResetButtonGray();
                }
                else
                {
                    MakeResetButtonColorful();
                }
            }
        }

        private void MakeResetButtonGray()
        {
            var textureUI = ResetButton.GetComponent<UITexture>();
            textureUI.material = GrayscaleMaterial;
            // The off and on toggle always leaves the button active, so a gray button is visible
            // even if it was hidden before; the disabled collider is what stops taps.
            ResetButton.gameObject.SetActive(false);
            ResetButton.gameObject.SetActive(true);
            ResetButton.collider.enabled = false;
        }

        private void MakeResetButtonColorful()
        {
            var textureUI = ResetButton.GetComponent<UITexture>();
            // Clearing the material drops the grayscale override set by MakeResetButtonGray.
            textureUI.material = null;

            ResetButton.gameObject.SetActive(false);
            ResetButton.gameObject.SetActive(true);
            ResetButton.collider.enabled = true;
        }
 

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);

            Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
            Application.MediaPlayer.MakeBackgroundMusicQuiet();
            // CancelAllAnimations destroys the slide storyboard when the page is left, so its
            // Completed handler may never clear this flag; it is cleared here instead.
            _isRoomNavigationRun = false;
            MakeNavigationButtonColorful();
            // Any argument that is not a GarageEnterArgs, null included, falls back to watch mode
            // with empty toy data.
            _enterMode = arg as GarageEnterArgs ?? new GarageEnterArgs
            {
                EnterMode = GarageEnterArgs.GarageEnterMode.WatchMode,
                ToyData = string.Empty
            };

            switch (_enterMode.EnterMode)
            {
                case GarageEnterArgs.GarageEnterMode.WatchMode:
                    Tommy.gameObject.SetActive(false);
                    _newToyObject = null;
                    // Toys are drawn before GoToRightRoom because that method counts only active
                    // toy components in each room.
                    DrawToysWithoutNew();
                    GoToRightRoom();
                    HidePlayButton();
                    ShowResetButtonIfNeed(true);
                    HomeButton.gameObject.SetActive(true);
                    break;
                case GarageEnterArgs.GarageEnterMode.NewToyAppearingMode:
                    Tommy.gameObject.SetActive(false);
                    // The toy id is stored before DrawToysWithoutNew runs, so that call hides the
                    // new toy.
                    _newToyId = _enterMode.ToyData;
                    Debug.Log("New toy id = " + _newToyId);
                    if (_newToyId != null)
                    {
                        _newToyObject = Toys.Find(t => t.Id == _newToyId);
                        // The layout starts in the room opposite the toy's parent, so the slide in
                        // OnNavigatedToCompleted carries the view into the toy's room. The toy
                        // must be a direct child of Backjard for this check to see it there.
                        if (_newToyObject.transform.parent == Backjard.transform)
                        {
                            GoToGarage();
                        }
                        else
                        {
                            GoToBackjard();
                        }
                    }
                    else
                    {
                        GoToRightRoom();
                    }
                    DrawToysWithoutNew();
                    ShowResetButtonIfNeed(false);
                    // The play button shows without its animation here; PresentNewToy shows it
                    // animated after the toy has been revealed.
                    ShowPlayButtonAndHint(false);
                    HomeButton.gameObject.SetActive(false);
                    break;
                case GarageEnterArgs.GarageEnterMode.TommyPresentMode:
                    Tommy.gameObject.SetActive(true);
                    DrawToysWithoutNew();
                    GoToRightRoom();
                    ShowPlayButtonAndHint(false);
                    ShowResetButtonIfNeed(false);
                    HomeButton.gameObject.SetActive(false);
                    break;
            }
        }

        private void HidePlayButton()
        {
            GoSelectToysButton.SetActive(false);
            GoSelectToysButtonAnimator.enabled = false;
        }

        private void ShowPlayButtonAndHint(bool animateHint)
        {
            UpdateNextPage();

            GoSelectToysButton.SetActive(true);
            GoSelectToysButtonAnimator.enabled = animateHint;
        }

        /// <summary>
        /// Goes to the backyard only when the garage has no active toys and the backyard has some;
        /// every other case, both empty included, goes to the garage.
        /// </summary>
        private void GoToRightRoom()
        {
            if (IsGarageEmpty && !IsBackjardEmpty)
            {
                GoToBackjard();
            }
            else
            {
                GoToGarage();
            }
        }

        public override void OnNavigatedToCompleted()
        {
            // Runs once the navigation transition is over, starting the timed part of each mode.
            switch (_enterMode.EnterMode)
            {
                case GarageEnterArgs.GarageEnterMode.WatchMode:
                    ShowGoToRoomHint();
                    break;
                case GarageEnterArgs.GarageEnterMode.NewToyAppearingMode:

                    // The toy is revealed 1.75 seconds from now, while the slide toward its room
                    // starts with a 0.5-second delay argument.
                    gameObject.PerformAfterDelay(PresentNewToy, TimeSpan.FromSeconds(1.75));
                    if (_newToyId != null)
                    {
                        _newToyObject = Toys.Find(t => t.Id == _newToyId);
                        if (_newToyObject.transform.parent == Backjard.transform)
                        {
                            AnimateToBackjard(TimeSpan.FromSeconds(0.5));
                        }
                        else
                        {
                            AnimateToGarage(TimeSpan.FromSeconds(0.5));
                        }
                    }
                    break;
                case GarageEnterArgs.GarageEnterMode.TommyPresentMode:
                    PlayIntro();
                    break;
            }

            base.OnNavigatedToCompleted();
        }

        /// <summary>
        /// Starts the timer only if the other room has active toys and its hint has not played.
        /// Example: in the garage with toys in the backyard and no backyard hint yet, the timer
        /// starts, and its tick 2 seconds later plays the backyard hint and sets the flag.
        /// </summary>
        private void ShowGoToRoomHint()
        {
            if (_currentRoom == Room.Garage && !_goToBackyardHintPlayed && !IsBackjardEmpty)
            {
                _goToRoomHintTimer.Begin();
            }
            if (_currentRoom == Room.Backyard && !_goToGarageHintPlayed && !IsGarageEmpty)
            {
                _goToRoomHintTimer.Begin();
            }
        }

        private void PlayGoToGarageHint()
        {
            Application.MediaPlayer.PlaySound("rewards/Hint_roomGarage");
            TapHintHand.Init(new Vector2(0.5f, 0.0f), GoToGaragePartButton.transform.position,
                TimeSpan.FromSeconds(1), false);
            TapHintHand.Play();
        }

        private void PlayGoToBackyardHint()
        {
            Application.MediaPlayer.PlaySound("rewards/Hint_roomBackyard");
            TapHintHand.Init(new Vector2(-0.5f, 0.0f), GoToBackyardPartButton.transform.position,
                TimeSpan.FromSeconds(1), false);
            TapHintHand.Play();
        }

        /// <summary>
        /// Stops all audio and clears the per-visit new-toy and mode state, then cancels the slide,
        /// the hints and the tap hand.
        /// </summary>
        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            Application.MediaPlayer.StopAllSounds();
            Application.MediaPlayer.StopAllSoundEffects();
            Application.MediaPlayer.Finalize();
           
            _newToyId = null;
            _enterMode = null;
            _newToyObject = null;
            CancelAllAnimations();
        }

        /// <summary>
        /// Resets the reward data before choosing the next page, so the play button target reflects
        /// the emptied rewards; the button is shown animated.
        /// </summary>
        private void ResetToys()
        {
            RewardsDataManager.Instance.ResetAllRewards();
            UpdateNextPage();
            ShowPlayButtonAndHint(true);
        }

        private void DisappearToysAnimating()
        {
            foreach (var toy in Toys)
            {
                toy.DisappearAnimating();
            }
        }

        /// <summary>
        /// Destroys every Storyboard component on this object, the room slide included, then stops
        /// both hints and the tap hand.
        /// </summary>
        private void CancelAllAnimations()
        {
            var storyboards = gameObject.GetComponents<Storyboard>();
            foreach (var storyboard in storyboards)
            {
                Destroy(storyboard);
            }
            _repeatButtonPlayHint.Stop();
            _goToRoomHintTimer.Stop();
            TapHintHand.Stop();
        }

        /// <summary>
        /// With empty garage data every toy is hidden. Otherwise the new toy is hidden and each
        /// other toy is shown only if its id is in the data's Garage list. Example: with A and B in
        /// the data and B as the new toy, A shows while B and C stay hidden.
        /// </summary>
        private void DrawToysWithoutNew()
        {
            if (RewardsDataManager.Instance.IsGarageEmpty)
            {
                foreach (var toy in Toys)
                {
                    toy.gameObject.SetActive(false);
                }
                return;
            }
            foreach (var toy in Toys)
            {

                if (toy.Id == _newToyId)
                {
                    _newToyObject.gameObject.SetActive(false);
                }
                else if (RewardsDataManager.Instance.Garage.Find(toyModel => toyModel.Id == toy.Id) != null)
                {
                    toy.gameObject.SetActive(true);
                }
                else
                {
                    toy.gameObject.SetActive(false);
                }


            }
        }

       

        /// <summary>
        /// No current reward sends the play button to blueprint selection; otherwise it goes to the
        /// game menu.
        /// </summary>
        private void UpdateNextPage()
        {
            if (RewardsDataManager.Instance.CurrentReward == null)
            {
                _nextPage = SelectBlueprintsPage;
            }
            else
            {
                _nextPage = GameMenuPage;
            }
          
        }

        /// <summary>
        /// Both branches wait the same 2800 figure before moving on: the voice branch hands 2800 to
        /// DeferredSoundPlay and then navigates with no delay, while the silent branch waits
        /// 2800/1000.0 = 2.8 seconds. The target is _nextPage as set earlier by
        /// ShowPlayButtonAndHint in OnNavigatedTo.
        /// </summary>
        private void PlayIntro()
        {
            Tommy.Wave();

            if (_playVoiceIntro && !RewardsDataManager.Instance.IsGarageFull)
            {
                Application.MediaPlayer.DeferredSoundPlay("rewards/Intro_garage", 2800, () =>
                {
                    _playVoiceIntro = false;
                    StartCoroutine(TryNavigateToNextPage(TimeSpan.FromSeconds(0), _nextPage));
                });
            }
            else
            {
                StartCoroutine(TryNavigateToNextPage(TimeSpan.FromSeconds(2800/1000.0), _nextPage));
            }
        }

        /// <summary>
        /// After the delay, empty garage data means there is nothing to show, so it moves straight
        /// to the target page. Otherwise it shows the reset and play buttons and starts the
        /// repeating tap hint on the play button.
        /// </summary>
        private IEnumerator TryNavigateToNextPage(TimeSpan delay, PageBase targetPage)
        {
            yield return new WaitForSeconds((float)delay.TotalSeconds);
            if (RewardsDataManager.Instance.IsGarageEmpty)
            {
                ApplicationBase.NavigationController.NavitageTo(targetPage);
            }
            else
            {
                ShowResetButtonIfNeed(true);
                ShowPlayButtonAndHint(true);
                _repeatButtonPlayHint.Start();
            }
        }

        /// <summary>
        /// When the toy's presentation ends, the new-toy state is cleared and the reset button
        /// shown. A full garage plays the "assembled all" sound and a two-count ThumbsUp only the
        /// first time; a garage that is not full gets a one-count ThumbsUp. Each path then shows
        /// the animated play button and the room hint.
        /// </summary>
        private void PresentNewToy()
        {

            _newToyObject.PresentAsNew(() =>
            {
           
                _newToyId = null;
                _newToyObject = null;
                ShowResetButtonIfNeed(true);
                if (RewardsDataManager.Instance.IsGarageFull)
                {
                    if (_sayAboutGarageFull)
                    {
                        _sayAboutGarageFull = false;
                        Application.MediaPlayer.PlaySound("Rewards/Garage_AssembledAll", () =>
                        {
                            Tommy.ThumbsUp(2, () =>
                            {
                                ShowPlayButtonAndHint(true);
                                ShowGoToRoomHint();
                            });
                        }, false, false);
                    }
                    else
                    {
                        ShowPlayButtonAndHint(true);
                        ShowGoToRoomHint();
                    }
                }
                else
                {
                    _sayAboutGarageFull = true;
                    Tommy.ThumbsUp(1, () =>
                    {
                        ShowPlayButtonAndHint(true);
                        ShowGoToRoomHint();
                    });
                }
            });
        }

        /// <summary>
        /// Ignores reports during a slide. With no pointer followed, the first pointer that is not
        /// Up becomes the followed one and its position the start. Otherwise, a missing followed
        /// pointer drops tracking; a Move whose shift from the start is over 10% of the screen
        /// height and more horizontal than vertical is taken as a swipe. Example: with height 1080
        /// the limit is 108, and a shift of (150, 40) has magnitude about 155 and is mostly
        /// horizontal, so in the garage it slides to the backyard.
        /// </summary>
        private void OnManipulateReport(object sender, List<Pointer> pointes)
        {
            if (_isRoomNavigationRun)
            {
                return;
            }
            if (_activPointerId == null)
            {
                var pointer = pointes.FirstOrDefault(a => a.Action != PointerActionEnum.Up);
                if (pointer == null)
                {
                    return;
                }
                _activPointerId = pointer.Id;
                _startManipulationPosition = pointer.Position;
            }
            else
            {
                var pointer = pointes.FirstOrDefault(a => a.Id == _activPointerId.Value);
                if (pointer == null)
                {
                    _activPointerId = null;
                    return;
                }
                if (pointer.Action == PointerActionEnum.Move)
                {
                    var newShift = pointer.Position - _startManipulationPosition;
                    if ((newShift).magnitude > Screen.height * 0.1 && Mathf.Abs(newShift.x) > Mathf.Abs(newShift.y))
                    {
                        var sign = Mathf.Sign(newShift.x);
                        if (sign > 0 && _currentRoom == Room.Garage)
                        {
                            AnimateToBackjard(TimeSpan.FromSeconds(0));
                            StopGoToRoomHint();
                        }
                        else if (sign < 0 && _currentRoom == Room.Backyard)
                        {
                            AnimateToGarage(TimeSpan.FromSeconds(0));
                            StopGoToRoomHint();
                        }
                        // Tracking is dropped once the limit is passed even when no room changes,
                        // such as a rightward swipe in the backyard, so the next report starts a
                        // new gesture from the pointer's current position.
                        _activPointerId = null;
                    }
                }
                if (pointer.Action == PointerActionEnum.Up)
                {
                    _activPointerId = null;
                }
            }

        }

        /// <summary>
        /// Stops the timer, the tap hand and both room hint sounds, whichever one is playing.
        /// </summary>
        private void StopGoToRoomHint()
        {
            
                _goToRoomHintTimer.Stop();
            
                TapHintHand.Stop();
            
                Application.MediaPlayer.StopSound("rewards/Hint_roomGarage");
                Application.MediaPlayer.StopSound("rewards/Hint_roomBackyard");
            
        }

        private void AnimateToGarage(TimeSpan beginTime)
        {
            // A call that AnimateToRoom would drop leaves the room as it is.
            if (_isRoomNavigationRun) return;
            // Sets the room and the part buttons before the slide: the button for the room being
            // entered loses its collider and the other one gets it back.
            _currentRoom = Room.Garage;
            GoToBackyardPartButton.GetComponent<BoxCollider>().enabled = true;
            GoToGaragePartButton.GetComponent<BoxCollider>().enabled = false;
            AnimateToRoom(0, null, beginTime);
        }

        /// <summary>
        /// Instant forms of the two slides; the backyard x of 1690 must match the slide target in
        /// AnimateToBackjard.
        /// </summary>
        private void GoToGarage()
        {
            _currentRoom = Room.Garage;
            GoToBackyardPartButton.GetComponent<BoxCollider>().enabled = true;
            GoToGaragePartButton.GetComponent<BoxCollider>().enabled = false;
            PageLayout.transform.localPosition = Vector3.zero;
        }

        private void GoToBackjard()
        {
            _currentRoom = Room.Backyard;
            GoToBackyardPartButton.GetComponent<BoxCollider>().enabled = false;
            GoToGaragePartButton.GetComponent<BoxCollider>().enabled = true;
            PageLayout.transform.localPosition = new Vector3(1690, 0, 0);
        }

        private void AnimateToBackjard(TimeSpan beginTime)
        {
            if (_isRoomNavigationRun) return;
            _currentRoom = Room.Backyard;
            GoToBackyardPartButton.GetComponent<BoxCollider>().enabled = false;
            GoToGaragePartButton.GetComponent<BoxCollider>().enabled = true;
            AnimateToRoom(1690, null, beginTime);
        }

        /// <summary>
        /// Counts only active GarageToy components under the room object, so the result follows
        /// what DrawToysWithoutNew shows, unlike RewardsDataManager.IsGarageEmpty, which reads the
        /// data.
        /// </summary>
        private bool IsGarageEmpty
        {
            get
            {
               return Garage.GetComponentsInChildren<GarageToy>().Length==0;
            }
        }

        private bool IsBackjardEmpty
        {
            get
            {
                return Backjard.GetComponentsInChildren<GarageToy>().Length == 0;
            }
        }

        /// <summary>
        /// Replaces any earlier storyboard and animates the layout's x from its current value to
        /// targetX over 1 second with quadratic ease in-out, writing y and z as 0 on each tick.
        /// Example: going from the garage to the backyard runs x from 0 to 1690. Completed clears
        /// the running flag and then calls callback if one was given.
        /// </summary>
        private void AnimateToRoom(float targetX, Action callback, TimeSpan delay)
        {
            if (_isRoomNavigationRun)
            {
                return;
            }
            _isRoomNavigationRun = true;
            if (_storyboard != null)
            {
                Destroy(_storyboard);
            }
            _storyboard = gameObject.AddComponent<Storyboard>();
            var animation = new DoubleAnimation
            {
                From = PageLayout.transform.localPosition.x,
                To = targetX,
                Duration = TimeSpan.FromSeconds(1),
                BeginTime = -delay,
                EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseInOut }
            };
            animation.Tick += x => PageLayout.transform.localPosition = new Vector3((float)x, 0, 0);

            _storyboard.Children.Add(animation);
            _storyboard.Completed += (sender, args) =>
            {
                _isRoomNavigationRun = false;
                if (callback != null)
                {
                    callback();
                }
            };

            _storyboard.Begin();
        }
    }

    /// <summary>
    /// Argument for OnNavigatedTo; in NewToyAppearingMode, ToyData holds the id compared with
    /// GarageToy.Id.
    /// </summary>
    public class GarageEnterArgs
    {
        public GarageEnterMode EnterMode { get; set; }
        public string ToyData { get; set; }

        public enum GarageEnterMode
        {
            WatchMode,
            NewToyAppearingMode,
            TommyPresentMode
        }
    }
}
