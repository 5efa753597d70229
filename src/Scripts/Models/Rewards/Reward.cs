/*
 * Shows one reward toy being built: it loads the toy's outline and part textures from resources,
 * places each part slot from the model's contour coordinates, and shows only installed parts.
 * DrawReward stores the model and, when a new part is offered, brings that part in after a delay
 * with a zoom animation. Once the zoom ends, the part becomes draggable and a drag-hand hint is
 * scheduled. While a part is offered, Update keeps the drop point on that part's slot, a drop
 * raises TargetPartAttached, and starting a drag stops the hint. UnloadTextures releases what
 * LoadImages and ShowTargetPart loaded.
 */
using System;
using System.Linq;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using Assets.CyneTec.Unity3D.ResourcesHelpers;
using UnityEngine;

namespace Assets.Scripts.Models.Rewards
{
    public class Reward : MonoBehaviour
    {
        public UIWidget Background;
        public Assets.CyneTec.Unity3D.HandHint.Drag.DragHandHint HintHand;
        public UITexture Outline;
        /// <summary>
        /// Parts and PlacesParts are indexed in the order of the reward model's parts, so each must
        /// hold at least as many entries as the model has parts.
        /// </summary>
        public UITexture[] Parts;
        public GameObject[] PlacesParts;
        public DragAndDropObject TargetPart;

        /// <summary>
        /// Raised when the offered part is dropped onto its slot, relayed from TargetPart's
        /// AttachedToDestination event through AttachToTarget.
        /// </summary>
        public event EventHandler TargetPartAttached;
        protected virtual void OnTargetPartAttached()
        {
            var handler = TargetPartAttached;
            if (handler != null) handler(this, EventArgs.Empty);
        }
		
        /// <summary>
        /// Id of the part currently offered for dragging; null when DrawReward was called without
        /// offering a part.
        /// </summary>
        string _targetPartId;
        /// <summary>
        /// Kept so UnloadTextures can release the offered part's texture.
        /// </summary>
        Texture2D _targetPartTexture;

        RewardModel _currentReward;

        private float _scaleCoeff;
        /// <summary>
        /// Timer component that delays the hand hint; StopHindHand destroys it.
        /// </summary>
        private Assets.CyneTec.Unity3D.Timer.DispatcherTimer _hintHandDt;


        /// <summary>
        /// Subscribes once, at creation, so every part offered later relays its attachment and
        /// cancels the hint as soon as a drag starts.
        /// </summary>
        private void Awake()
        {
            TargetPart.AttachedToDestination += AttachToTarget;
            TargetPart.DragBegan += (sender, args) =>
                                     StopHindHand();
        }

        /// <summary>
        /// Runs every frame and re-reads the world position of the offered part's slot, so the drop
        /// point follows the slot if the view moves or scales. Nothing happens until a reward is
        /// drawn with a part offered.
        /// </summary>
        private void Update()
        {
            if (_currentReward == null) return;

            // Если нет детали с данным ИД, то выходим
            var part = _currentReward.Parts.FirstOrDefault(p => p.Id == _targetPartId);
            if (part == null) return;
            if (_targetPartId == null) return;

            TargetPart.DestinationPointPosition = PlacesParts[_currentReward.Parts.IndexOf(part)].transform.position;
        }

        private void AttachToTarget()
        {
            OnTargetPartAttached();
        }

        public void HideTargetPart()
        {
            TargetPart.gameObject.SetActive(false);
        }

        /// <summary>
        /// LoadImages receives targetPartId whether or not a part is offered, so that part is left
        /// out of the drawn set in both cases. When a part is offered, it appears separately as the
        /// draggable TargetPart; otherwise the draggable is hidden.
        /// </summary>
        public void DrawReward(RewardModel model, bool proposeAddNewPart, string targetPartId)
        {
            _currentReward = model;
            LoadImages(targetPartId);
            if (proposeAddNewPart)
            {
                _targetPartId = targetPartId;
                // ShowTargetPart runs after one second and reads _targetPartId, so the id is set
                // before scheduling.
                gameObject.PerformAfterDelay(ShowTargetPart, TimeSpan.FromSeconds(1));
            }
            else
            {
                _targetPartId = null;
                TargetPart.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Redraws with no part excluded, so every installed part shows, including one just
        /// attached.
        /// </summary>
        public void RefreshView()
        {
            LoadImages(null);
        }

        /// <summary>
        /// Each slot's old texture is unloaded before its new one is loaded from
        /// Images/_RewWorkshop/Reward&lt;id&gt;/, so repeated redraws do not pile up textures.
        /// Sizes come from each image's pixel size divided by GraphicCoefficient.
        /// </summary>
        private void LoadImages(string noDrawPartId)
        {
            var rewardImagesPath = "Images/_RewWorkshop/" + "Reward" + _currentReward.Id;
            ResourcesWrapper.UnloadAsset(Outline.mainTexture);
            Outline.mainTexture = ResourcesWrapper.Load(rewardImagesPath + "/" + "outline", TextureFormat.RGBA32, FilterMode.Bilinear) as Texture2D;
            Outline.MakePixelPerfect();
            // Pixel-perfect size is scaled down by the graphics coefficient; for example, a
            // 1024-wide outline with a coefficient of 2 becomes 512 wide.
            Outline.width = (int)(Outline.width / GraphicCoefficient.GetCoefficient());
            Outline.height = (int)(Outline.height / GraphicCoefficient.GetCoefficient());
            int index = 0;
            foreach (var part in _currentReward.Parts)
            {
                // Part positions are in contour units. x is measured from the outline's centre and
                // y with no offset. Example: ContourSize (400,300), Position (100,150), outline
                // 800x600 gives relativePosition (0.25,0.5) and a local position of (-200,300).
                var relativePosition = new Vector2(part.Position.x/_currentReward.ContourSize.x,
                                    part.Position.y/_currentReward.ContourSize.y);
                PlacesParts[index].gameObject.transform.localPosition = new Vector3((relativePosition.x)*Outline.width - 0.5f * Outline.width,
                            					(relativePosition.y)*Outline.height);
                ResourcesWrapper.UnloadAsset(Parts[index].mainTexture);
                Parts[index].mainTexture = ResourcesWrapper.Load(rewardImagesPath + "/" + part.ImageName, TextureFormat.RGBA32, FilterMode.Bilinear) as Texture2D;
                // A part is shown only when it is installed and is not the excluded id.
                Parts[index].gameObject.SetActive(part.IsInstalled && noDrawPartId != part.Id);
                Parts[index].MakePixelPerfect();
                Parts[index].width = (int)(Parts[index].width / GraphicCoefficient.GetCoefficient());
                Parts[index].height = (int)(Parts[index].height / GraphicCoefficient.GetCoefficient());
                // Draw order follows the part's depth above a base of 10; for example, depth 3
                // gives 13.
                Parts[index].depth = 10 + part.Depth;
                Parts[index].CreatePanel();
				
				// Only visible parts are moved onto their slot; hidden ones keep their old
				// position.
				if(part.IsInstalled && noDrawPartId != part.Id)
				{
                	Parts[index].gameObject.transform.localPosition = PlacesParts[index].gameObject.transform.localPosition;
				}
				
                index++;
            }

        }

        /// <summary>
        /// The hand moves from the part halfway toward its destination: from (0,0,0) with a
        /// destination of (4,2,0), to becomes (2,1,0). Releasing the hand returns the part to its
        /// initial place. Each call adds a new timer component, and only the latest one is kept in
        /// _hintHandDt.
        /// </summary>
        private void InitAndShowHandHint(TimeSpan delay)
        {
			Vector3 from = TargetPart.transform.position;
            Vector3 to = TargetPart.transform.position + (((Vector3)TargetPart.DestinationPointPosition) - TargetPart.transform.position) * 0.5f;

            HintHand.Unpressed = () => TargetPart.SetToInitPlace();

            _hintHandDt = gameObject.AddComponent<Assets.CyneTec.Unity3D.Timer.DispatcherTimer>();
            _hintHandDt.Interval = delay;
            _hintHandDt.Tick += (sender, args) =>
            {
                HintHand.Init(from, to, TimeSpan.FromSeconds(2.7f), TargetPart.transform, true, TimeSpan.FromSeconds(0.2), new Vector2(0.1f, 0.1f), false);
                HintHand.Play();
            };
            _hintHandDt.Begin();
        }

        /// <summary>
        /// Called when a drag begins and from outside; destroying the timer component keeps a
        /// pending hint from playing.
        /// </summary>
        public void StopHindHand()
        {
            if (HintHand != null)
            {
                HintHand.Stop();
            }
            Destroy(_hintHandDt);
        }

        /// <summary>
        /// Scales an object from its current scale to newLocalScale over one second; the back ease
        /// with amplitude 2.5 overshoots before settling. The Storyboard component is added to this
        /// object, not to the animated one, and onComplete may be null.
        /// </summary>
        private void AnimateZoom(GameObject objectForAnimate, Vector3 newLocalScale, Action onComplete)
        {
            var zoomAnimation = new Vector3Animation
                {
                    From = objectForAnimate.transform.localScale,
                    To = newLocalScale,
                    Duration = TimeSpan.FromSeconds(1),
                    EasingFunction = new BackEase {EasingMode = EasingMode.EaseOut, Amplitude = 2.5f}
                };
            zoomAnimation.Tick += value => { objectForAnimate.transform.localScale = (Vector3) value; };

            var storyboard = gameObject.AddComponent<Storyboard>();
            storyboard.Children.Add(zoomAnimation);
            storyboard.Completed += (sender, args) => { if (onComplete != null) onComplete(); };

            storyboard.Begin();
        }

        /// <summary>
        /// Loads the offered part's texture, sizes it using the background's x scale, and zooms it
        /// in from its slot position. The collider is enabled only when the zoom ends, so the part
        /// cannot be dragged mid-animation. The first time ever, the hint waits 4 seconds and the
        /// stored flag is set; after that, it waits 9.
        /// </summary>
        private void ShowTargetPart()
        {
            var part = _currentReward.Parts.FirstOrDefault(p => p.Id == _targetPartId);
            if (part == null) return;
            var position = PlacesParts[_currentReward.Parts.IndexOf(part)].transform.position;
            float zoomCoef = Background.gameObject.transform.localScale.x;
            
            _targetPartTexture = ResourcesWrapper.Load("Images/_RewWorkshop/" + "Reward" + _currentReward.Id + "/" + part.ImageName, TextureFormat.RGBA32, FilterMode.Bilinear) as Texture2D;
            TargetPart.InitWithImage(_targetPartTexture, zoomCoef, position);
            AnimateZoom(TargetPart.gameObject, new Vector3(1f,1f), () =>
                                                                       {
                                                                           TargetPart.collider.enabled = true;
                                                                           TargetPart.UpdateBorderRectangle();
                                                                           if (!Application.AppOptions.WorkshopHandHintShowed)
                                                                           {
            																	Application.AppOptions.WorkshopHandHintShowed = true;
                                                                               InitAndShowHandHint(TimeSpan.FromSeconds(4));
                                                                           }
                                                                           else
                                                                           {
                                                                               InitAndShowHandHint(TimeSpan.FromSeconds(9));
                                                                           }

                                                                       });
        }

        /// <summary>
        /// Releases the outline, every part slot and the offered part's texture, if one was loaded.
        /// </summary>
        public void UnloadTextures()
        {
            ResourcesWrapper.UnloadAsset(Outline.mainTexture);
            for (int i = 0; i < Parts.Length; i++)
            {
                ResourcesWrapper.UnloadAsset(Parts[i].mainTexture);
            }

            if (_targetPartTexture != null)
            {
                ResourcesWrapper.UnloadAsset(_targetPartTexture);
            }
        }
    }
}
