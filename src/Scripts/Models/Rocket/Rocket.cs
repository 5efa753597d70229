/*
 * Runs one rocket-building round. TuneRocketWithModel loads a RocketModel's textures and lays out
 * the parts, their places and the ignition; InitWithWordsData resets the round, gives each part a
 * suffix and sets up the timer. AttachLetterToRocketPart counts attached prefixes: the first
 * starts engine sounds, ignition and the timer, and the third stops the timer and makes the parts
 * draggable. Each frame and on each part's touch end, AttachBuildPartIfNeed snaps the next
 * expected part to its place, and after the third part raises the built event. If the TimeBar runs
 * out, StartCrumble plays the crash; CrumblesHasAppeared then releases the crumble pieces to
 * physics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using Assets.CyneTec.Unity3D.ResourcesHelpers;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

namespace Assets.Scripts.Models.Rocket
{
    public class Rocket : MonoBehaviour
    {
        /// <summary>
        /// One entry per crumble piece, matched by index in CrumbleParts, so CrumbleParts must have
        /// at most four entries.
        /// </summary>
        private readonly   CrumbleParameters[] _crumblePars =
        {
            new CrumbleParameters {Force = new Vector2(-8, 0), Torque = 1},
            new CrumbleParameters {Force = new Vector2(-2, 0), Torque = 0.1f},
            new CrumbleParameters {Force = new Vector2(0, 0)},
            new CrumbleParameters {Force = new Vector2(8, 0), Torque = -1}
        };
        /// <summary>
        /// Number of parts that must get prefixes and be assembled in a round.
        /// </summary>
        private const        byte   PartsInRocketCount = 3;

        public RocketPart[] Parts;
        public UIWidget[]   PlacesParts;

        public UITexture    Base;
        public UITexture    Assembled;

        public GameObject   CrumbleBase;
        public UITexture[]  CrumbleParts;

        public Ignition     Ignition;
        public ParticleSystem SmokeParticle;

        public AudioClip CrashSound;
        public AudioClip EngineStartSound;
        public AudioClip LaunchSound;
        public AudioClip AssemblePartSound;
        public AudioClip EngineWorkingSound;

        public TimeBar TimeBar;

        private Storyboard _ignitionStoryboard;

        private Animator _animator;

        /// <summary>
        /// Prefixes attached this round; 1, 2 and 3 each trigger a different voice step in
        /// AttachLetterToRocketPart.
        /// </summary>
        private byte   _rocketPartsHavePrefixesCount;
        /// <summary>
        /// SequenceId of the next part that may be attached, from 0 to 3; 3 means the rocket is
        /// fully built.
        /// </summary>
        private byte   _rocketPartWaitsBuildIndex;
        private RocketModel _currentModel;

        public event Action CompleteBuiltEvent;
        public event Action LettersOnPlacesEvent;
        public event Action StartCrumbleEvent;
        public event Action RocketCrumbledEvent;

        protected virtual void OnStartCrumbleEvent()
        {
            Action handler = StartCrumbleEvent;
            if (handler != null) handler();
        }

        protected virtual void OnRocketCrumbledEvent()
        {
            Action handler = RocketCrumbledEvent;
            if (handler != null) handler();
        }

        protected virtual void OnLettersOnPlacesEvent()
        {
            Action handler = LettersOnPlacesEvent;
            if (handler != null) handler();
        }

        protected virtual void OnRocketIsBuiltEvent()
        {
            Action handler = CompleteBuiltEvent;
            if (handler != null) handler();
        }

        private void Awake()
        {
            _animator = GetComponent<Animator>();

            SmokeParticle.playOnAwake = false;

            Ignition.SwitchOff();
            SmokeParticle.Stop();

            TimeBar.TimeIsOutEvent += StartCrumble;
            // The flame grows as time runs out: with 0.4 of the time left the size is (1 - 0.4) *
            // 1.5 = 0.9.
            TimeBar.NormalizedTimeChangedEvent += normRemainTime =>
                Ignition.SetSize((1f - normRemainTime) * 1.5f);

            foreach (var part in Parts)
            {
                // Checking on touch end tests a dropped part at once instead of waiting for the
                // next Update.
                part.TouchEnded += (sender, args) => AttachBuildPartIfNeed();
            }
        }

        private void Update()
        {
            AttachBuildPartIfNeed();
        }

        private void OnDisable()
        {
            // Textures are released whenever the rocket is disabled, and the timer and sounds are
            // stopped.
            UnloadResources();

            Ignition.SwitchOff();
            SmokeParticle.Stop();
            StopCrashTiming();

            Application.MediaPlayer.StopAllSoundEffects();
        }

        private void AttachBuildPartIfNeed()
        {
            // Once all three parts are attached nothing more is checked.
            if (_rocketPartWaitsBuildIndex >= PartsInRocketCount)
                return;

            var place = PlacesParts[_rocketPartWaitsBuildIndex].transform.localPosition;
            // Parts are assembled in SequenceId order, whatever their slot in Parts.
            var part = Parts.FirstOrDefault(p => p.SequenceId == _rocketPartWaitsBuildIndex);

            // A part snaps only when it is closer than 70 local units to its place and is in the
            // draggable state.
            if ((part.transform.localPosition - place).magnitude < 70 &&
                part.Status == RocketPartStatus.ReadyToDrag)
            {
                part.AttachToPlace(place);

                // The previous assembled image is unloaded before the next stage loads; for index
                // 0 the path ends in "assembled/1", for index 2 in "assembled/3".
                ResourcesWrapper.UnloadAsset(Assembled.mainTexture);
                Assembled.mainTexture =
                    ResourcesWrapper.Load("Images/_Rocket/rocket" + _currentModel.Id +
                                          "/assembled/" + (_rocketPartWaitsBuildIndex + 1),
                                          TextureFormat.RGBA32, FilterMode.Bilinear) as Texture2D;

                Assembled.width  = Base.width;
                // Height follows width at a fixed ratio, e.g. width 200 gives height 382.
                Assembled.height = (int) (1.9116 * Assembled.width);

                // Base and part are hidden only when the assembled image loaded, so with no image
                // they stay visible.
                if (Assembled.mainTexture != null)
                {
                    Base.enabled = false;
                    part.Texture.enabled = false;
                }

                part.Release();

                Application.MediaPlayer.PlaySoundEffect(AssemblePartSound, false, false);

                // Index 2 is the third part; the event fires before the index moves to 3.
                if (_rocketPartWaitsBuildIndex == 2)
                    OnRocketIsBuiltEvent();
                _rocketPartWaitsBuildIndex++;
            }
        }

        public void InitWithWordsData(List<string> suffixes)
        {
            PrepareToNewRound();
            // suffixes must have at least as many entries as Parts.
            for (var index = 0; index < Parts.Length; index++)
            {
                Parts[index].SetSuffix(suffixes[index]);
            }

            TimeBar.InitTimer();
        }

        private void PrepareToNewRound()
        {
            rigidbody2D.isKinematic = true;
            SmokeParticle.Stop();
            Ignition.SwitchOff();
            // Both counters reset, so voice steps and assembly order start over.
            _rocketPartsHavePrefixesCount = _rocketPartWaitsBuildIndex = 0;

            var usedTexture = Assembled.mainTexture;
            Assembled.mainTexture = null;
            ResourcesWrapper.UnloadAsset(usedTexture);

            foreach (var part in Parts)
            {
                part.ReturnToInitialPosition(false);
                part.MakeReadyForAttachPrefix();
                part.Texture.enabled = true;
            }

            Base.gameObject.SetActive(true);
            Base.enabled = true;
            // CrumbleAnimationPlay below activates CrumbleBase again after the animator flags are
            // reset, so it ends up active.
            CrumbleBase.SetActive(false);
            CrumbleAnimationPlay(false);
            foreach (var crumblePart in CrumbleParts)
            {
                // Crumble pieces become transparent, unrotated, kinematic and anchored again,
                // undoing CrumblesHasAppeared.
                crumblePart.color = new Color(1, 1, 1, 0);
                crumblePart.transform.localEulerAngles = new Vector3(0, 0, 0);
                crumblePart.rigidbody2D.isKinematic = true;
                crumblePart.GetComponent<UIAnchor>().enabled = true;
            }
        }

        /// <summary>
        /// The two animator flags are always opposite: true starts the crumble state, false the
        /// idle one.
        /// </summary>
        private void CrumbleAnimationPlay(bool value)
        {
            _animator.SetBool("NoCrumbleParts", !value);
            _animator.SetBool("StartCrumble", value);

            CrumbleBase.SetActive(true);
        }

        public void TuneRocketWithModel(RocketModel model)
        {
            _currentModel = model;

            // The previous model's textures go first so two rockets' images are not held at once.
            UnloadResources();
            var pathToTextures = "Images/_Rocket/rocket" + model.Id;
            Base.mainTexture = ResourcesWrapper.Load(pathToTextures + "/base",
                TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;
            Base.width = (int) model.Base.Size.x;
            Base.height = (int) model.Base.Size.y;

            // Sorted by ascending height, so Parts[i] gets the i-th shortest piece, while
            // SequenceId keeps the piece's index in the model's list and so decides assembly
            // order.
            var modelParts = model.GetSortedByHeightPieces();

            for (int indexPart = 0; indexPart < modelParts.Count; indexPart++)
            {
                var currentPart = Parts[indexPart];
                currentPart.SequenceId = (byte) model.PiecesWithoutBase.IndexOf(modelParts[indexPart]);
                currentPart.Texture.mainTexture =
                    ResourcesWrapper.Load(pathToTextures + "/" + modelParts[indexPart].ImageName,
                        TextureFormat.RGBA32, FilterMode.Bilinear) as Texture2D;
                currentPart.Texture.width = (int) modelParts[indexPart].Size.x;
                currentPart.Texture.height = (int) modelParts[indexPart].Size.y;

                // The label sits at a fraction of the part's texture height, e.g. 0.5 on a 120
                // tall texture puts it at y 60.
                currentPart.WordLabel.transform.localPosition = new Vector3(0,
                    modelParts[indexPart].LabelRelativePosition * Parts[indexPart].Texture.height);

                currentPart.UpdateBorderRectangle();
            }

            for (int index = 0; index < CrumbleParts.Length; index++)
            {
                // Crumble textures are named crumble1, crumble2 and so on, matching CrumbleParts
                // order.
                CrumbleParts[index].mainTexture =
                    ResourcesWrapper.Load(pathToTextures + "/crumble" + (index + 1),
                        TextureFormat.RGBA32, FilterMode.Bilinear) as Texture2D;
            }

            for (int placeIndex = 0; placeIndex < PlacesParts.Length; placeIndex++)
            {
                var place = PlacesParts[placeIndex].GetComponent<UIWidget>();
                // First throws if the model has no piece with this SequenceId, so the model needs
                // one per place.
                var current = model.PiecesWithoutBase.First(part => (part.SequenceId == placeIndex));
                // A place sits at the piece's PositionInRocket above the base's local position.
                place.cachedTransform.localPosition = new Vector3(0, current.PositionInRocket) +
                                                      Base.transform.localPosition;
            }

            // Ignition height is the model's relative value times the base height, e.g. 0.1 with a
            // 300 tall base gives 30.
            Ignition.SetPosition((int) (model.IgnitionPositionY*Base.height));
        }

        private void StartIgnition()
        {
            Ignition.SwitchOn();
            // Each round's flame starts from size 0 and then grows with the TimeBar.
            Ignition.SetSize(0);
        }

        private void UnloadResources()
        {
            Texture usedTexture;
            foreach (var part in Parts)
            {
                usedTexture = part.Texture.mainTexture;
                part.Texture.mainTexture = null;
                ResourcesWrapper.UnloadAsset(usedTexture);
            }
            foreach (var part in CrumbleParts)
            {
                usedTexture = part.mainTexture;
                part.mainTexture = null;
                ResourcesWrapper.UnloadAsset(usedTexture);
            }
            usedTexture = Base.mainTexture;
            Base.mainTexture = null;
            ResourcesWrapper.UnloadAsset(usedTexture);
            usedTexture = Assembled.mainTexture;
            Assembled.mainTexture = null;
            ResourcesWrapper.UnloadAsset(usedTexture);
            // References were nulled first so Unity can free assets that are no longer used.
            Resources.UnloadUnusedAssets();
        }

        private void TrackTimeToCrashAndGrowIgnition()
        {
            StartIgnition();
            TimeBar.StartTrackTime();
        }

        public void StopCrashTiming()
        {
            TimeBar.StopTrackTime();
        }

        public void BlastOff()
        {
            // The animator is disabled so it does not override the physics movement that begins
            // when the body stops being kinematic.
            _animator.enabled = false;
            Application.MediaPlayer.StopSoundEffect(EngineWorkingSound);
            Application.MediaPlayer.PlaySoundEffect(LaunchSound);
            rigidbody2D.isKinematic = false;
            Ignition.AnimateGrowingUp();
        }

        private void StartCrumble()
        {
            OnStartCrumbleEvent();
            // A timeout counts as one failed attempt.
            TimeBar.UnsuccessAttempts++;

            Application.MediaPlayer.PlaySoundEffect(CrashSound, false, false);

            // Turned back on because BlastOff disables it.
            _animator.enabled = true;

            foreach (var crumblePart in CrumbleParts)
            {
                // Pieces stay invisible until CrumblesHasAppeared makes them opaque.
                crumblePart.color = new Color(1, 1, 1, 0);
            }

            CrumbleAnimationPlay(true);

            StartSmokeAnimation();

            Ignition.AnimateGrowingDown();
        }

        public void CrumblesHasAppeared()
        {
            Application.MediaPlayer.StopSoundEffect(EngineWorkingSound);
            foreach (var crumblePart in CrumbleParts)
            {
                crumblePart.color = new Color(1, 1, 1, 1);
                crumblePart.rigidbody2D.isKinematic = false;
                crumblePart.GetComponent<UIAnchor>().enabled = false;
                // Array.IndexOf finds the piece's slot to pick its force and torque, e.g. the
                // first piece is pushed by (-8, 0) with torque 1.
                crumblePart.rigidbody2D.AddForce(_crumblePars[Array.IndexOf(CrumbleParts, crumblePart)].Force);
                crumblePart.rigidbody2D.AddTorque(_crumblePars[Array.IndexOf(CrumbleParts, crumblePart)].Torque);
            }

            // Only the flying pieces remain visible.
            Base.gameObject.SetActive(false);

            OnRocketCrumbledEvent();
        }

        private void StartSmokeAnimation()
        {
            SmokeParticle.Play();
            var story = gameObject.AddComponent<Storyboard>();

            // With AutoReverse the value rises to 1 and falls back, fading the smoke in and out
            // over the 3500 ms animation and its reverse.
            var animation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(3500),
                To = 1,
                AutoReverse = true,
                EasingFunction = new QuadraticEase{EasingMode = EasingMode.EaseOut}
            };
            story.Children.Add(animation);

            animation.Tick += delegate(object value)
            {
                var val = (float) value;
                // Smoke is gray at 60 percent of the value with the value as alpha, e.g. 0.5 gives
                // RGB 0.3 and alpha 0.5.
                SmokeParticle.startColor = new Color(val*0.6f, val*0.6f, val*0.6f, val);
            };

            story.Begin();
            // The smoke stops only when the whole storyboard completes.
            story.Completed += delegate { SmokeParticle.Stop(); };
        }

        private struct CrumbleParameters
        {
            public Vector2 Force;
            public float Torque;
        }

        public void AttachLetterToRocketPart(RocketPart rocketPart, string letter)
        {
            rocketPart.AttachPrefixAndVoiceWord(letter);

            _rocketPartsHavePrefixesCount++;

            // On the first prefix a voice clip is queued and a one-shot 800 ms timer starts engine
            // sounds, ignition and crash timing; the timer destroys itself after its first tick.
            if (_rocketPartsHavePrefixesCount == 1)
            {
                Application.MediaPlayer.DeferredSoundPlay("act6/act6_intro3", 1800, false);
                var dt = gameObject.AddComponent<DispatcherTimer>();
                dt.IntervalMilliseconds = 800;
                dt.Tick += delegate
                {
                    Application.MediaPlayer.PlaySoundEffect(EngineStartSound, false, false);
                    Application.MediaPlayer.PlaySoundEffect(EngineWorkingSound, false, true);
                    TrackTimeToCrashAndGrowIgnition();
                    Destroy(dt);
                };
                dt.Begin();
            }
            else if (_rocketPartsHavePrefixesCount == 2)
            {
                Application.MediaPlayer.DeferredSoundPlay("act6/act6_reminder2", 1800, false);
            }
            else if (_rocketPartsHavePrefixesCount == PartsInRocketCount)
            {
                // On the third prefix the attempt counts as a success, crash timing stops, and
                // every part becomes draggable for assembly.
                Application.MediaPlayer.DeferredSoundPlay("act6/act6_intro4", 1800, false);
                TimeBar.SuccessAttempts++;
                StopCrashTiming();
                foreach (var part in Parts)
                {
                    part.MakeReadyForDragToPlace();
                }

                OnLettersOnPlacesEvent();
            }
        }

        public RocketPart GetRocketPartNearLetterDrop(GameObject letter)
        {
            foreach (var part in Parts)
            {
                // Returns the first part whose area contains the letter's world position, or null
                // when none does.
                if (part.ContainsPoint(letter.gameObject.transform.position))
                    return part;
            }

            return null;
        }

        public void StopAssembleVoiceInstruction()
        {
            // Stops the assembly instruction queued on the third prefix.
            Application.MediaPlayer.StopSound("act6/act6_intro4");
        }
    }
}
