/*
 * Owns all reward data through a single, lazily created instance. On creation, it builds every
 * reward from the RewardsData text resource, then applies the installed flags, the garage list and
 * the workshop reward id read from the app options. Those later steps look ids up in the built
 * rewards, so this order matters. Changes such as attaching a part, adding to the garage or
 * changing the current reward are written back to the options as JSON at once, and ResetAllRewards
 * rebuilds the rewards and writes cleared data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;

namespace Assets.Scripts.Models.Rewards
{
    public class RewardsDataManager
    {
        const string RewardsDataFilename = "RewardsData";
        const string LocationJsonTag = "location";
        const string AssembleInfoJsonTag = "assembleInfo";

        /// <summary>
        /// _allRewards keeps the order of the source JSON, which SerialIndexOfReward reports.
        /// </summary>
        private int _rewardsCount;
        private RewardModel[] _allRewards;

        public List<RewardModel> Garage { get; private set; }

        /// <summary>
        /// The reward being assembled; null when the workshop is empty.
        /// </summary>
        public RewardModel CurrentReward { get; private set; }

        public string CurrentRewardId
        {
            // First throws InvalidOperationException for an id not in the reward list; a found
            // reward's id is stored in the options straight away.
            set
            {
                CurrentReward = RewardsToSelect.First(m => m.Id == value);
                SaveCurrentReward();
            }
        }
        public RewardModel[] RewardsToSelect
        {
            get
            {
                return _allRewards;
            }
        }
        public RewardModel RewardInWorkshop { get; set; }

        private static RewardsDataManager _instance;

        /// <summary>
        /// Created on first access; the constructor loads all data, so that first access reads the
        /// resource and the options.
        /// </summary>
        public static RewardsDataManager Instance
        {
            get
            {
                if (_instance == null) _instance = new RewardsDataManager();
                return _instance;
            }
        }


        private RewardsDataManager()
        {
            LoadSourceData();
            LoadAssembleData();
            LoadGarageData();
			LoadRewardInWorkshop();
			// LoadRewardInWorkshop sets CurrentReward, so RewardInWorkshop starts as that same
			// object.
			RewardInWorkshop = CurrentReward;
        }

        /// <summary>
        /// An empty stored id, or one for a reward no longer in the data, leaves CurrentReward
        /// null.
        /// </summary>
        private void LoadRewardInWorkshop()
		{
            var currentRewardId = Application.AppOptions.RewardInWorkshopId;
            if (!string.IsNullOrEmpty(currentRewardId))
			{
            	CurrentReward = _allRewards.FirstOrDefault(reward => reward.Id == currentRewardId);
			}
			else
			{
				CurrentReward = null;
			}
		}
		
		/// <summary>
		/// Stores an empty string when there is no current reward, which LoadRewardInWorkshop reads
		/// back as null.
		/// </summary>
		private void SaveCurrentReward ()
		{
			if (CurrentReward == null) {
            Application.AppOptions.RewardInWorkshopId = string.Empty;
				
			}
			else
			{
            Application.AppOptions.RewardInWorkshopId = CurrentReward.Id;
			}
		} 
		

        /// <summary>
        /// CurrentReward must not be null here. An unknown part id changes no flag, but the
        /// assemble info is still rewritten.
        /// </summary>
        public void AttachNewPart(string partId)
        {
            CurrentReward.InstallPartWithId(partId);
            SaveAssembleInfo();
        }

        /// <summary>
        /// Returns the reward's position in source order, or -1 for an unknown id, because IndexOf
        /// then searches for null and the array holds no null entries.
        /// </summary>
        public int SerialIndexOfReward(string id)
        {
            return Array.IndexOf(_allRewards, _allRewards.FirstOrDefault(reward => reward.Id == id));
        }

        public void RemoveRewardFromWorkshop()
        {
            CurrentReward = null;																							
            SaveCurrentReward();
        }

        public bool IsGarageEmpty
        {
            get
            {
                return Garage == null || Garage.Count == 0;
            }
        }

        /// <summary>
        /// Compares counts only; AddCurrentToyToGarage and MakeGarageAlmostFull add no duplicate
        /// ids.
        /// </summary>
        public bool IsGarageFull
        {
            get { return Garage.Count >= RewardsToSelect.Length; }
        }

        public void AddCurrentToyToGarage()
        {
            if (CurrentReward == null)
            {
                Debug.LogError("AddCurrentToyToGarage: Current reward is null");
                return;
            }

            // A toy already in the garage is neither added nor saved again.
            if (Garage.Exists(item => item.Id == CurrentReward.Id))
                return;

            Garage.Add(CurrentReward);
            // Saving and then reloading replaces Garage with a new list rebuilt from the stored
            // ids.
            SaveGarageData();
            LoadGarageData();
        }

        public void ClearCurrentRewardsAssemble()
        {
            if (CurrentReward != null)
            {
                CurrentReward.RemoveAllInstalledParts();
                SaveAssembleInfo();
            }
        }

        /// <summary>
        /// Expects a JSON array of rewards, each with id, availableInLite, name, contourSize
        /// [width, height] and pieces, where each piece has id, image, depth and location [x, y].
        /// Calling it again replaces every RewardModel, so install flags held in memory are lost
        /// until the assemble data is applied again.
        /// </summary>
        private void LoadSourceData()
        {
            TextAsset rewardsDataFile = Resources.Load<TextAsset>(RewardsDataFilename);

            JSONArray rewardsArray = JSONArray.Parse(rewardsDataFile.text);
            _rewardsCount = rewardsArray.Length;
            _allRewards = new RewardModel[_rewardsCount];
            for (int i = 0; i < rewardsArray.Length; i++)
            {
                JSONObject rewardData = rewardsArray[i].Obj;
                string id = rewardData["id"].Str;
                bool availableInLite = rewardData["availableInLite"].Boolean;
                string name = rewardData["name"].Str;
                Vector2 contourSize = new Vector2((float)rewardData["contourSize"].Array[0].Number,
                                                  (float)rewardData["contourSize"].Array[1].Number);
                _allRewards[i] = new RewardModel(id, name, availableInLite, contourSize);

                JSONArray rewardParts = rewardData["pieces"].Array;
                foreach (JSONValue rewardPart in rewardParts)
                {
                    string partId = rewardPart.Obj["id"].Str;
                    string partImageName = rewardPart.Obj["image"].Str;
                    // Convert.ToInt32 rounds a fractional depth to the nearest integer, with
                    // halves going to even, so 2.5 becomes 2.
                    int depth = Convert.ToInt32(rewardPart.Obj["depth"].Number);
                    var position = new Vector2(
                            (float)rewardPart.Obj[LocationJsonTag].Array[0].Number,
                            (float)rewardPart.Obj[LocationJsonTag].Array[1].Number);
                    _allRewards[i].AddPartInfo(partId, partImageName, depth, position);
                }
            }
        }

        /// <summary>
        /// Stored format: [{"id":..., "assembleInfo":[{"id":..., "isInstalled":bool}]}]. With
        /// nothing stored, an all-uninstalled record is written first and then read. Only true
        /// flags are applied, so parts already installed in memory stay installed, and unknown
        /// reward ids are skipped.
        /// </summary>
        private void LoadAssembleData()
        {
            string dataString = Application.AppOptions.RewardsAssembleInfo;
            if (string.IsNullOrEmpty(dataString))
            {
                InitAssembleInfo();
				dataString = Application.AppOptions.RewardsAssembleInfo;
            }
		

            JSONArray data = JSONArray.Parse(dataString);
            foreach (JSONValue rewardData in data)
            {
                var rewardObject = rewardData.Obj;
                string id = rewardObject["id"].Str;
                RewardModel model = _allRewards.FirstOrDefault(reward => reward.Id == id);
                if (model == null)
                    continue;

                JSONArray rewardParts = rewardObject[AssembleInfoJsonTag].Array;
                foreach (JSONValue rewardPart in rewardParts)
                {
                    string partId = rewardPart.Obj["id"].Str;
                    bool isInstalled = rewardPart.Obj["isInstalled"].Boolean;
                    if (isInstalled)
                        model.InstallPartWithId(partId);
                }
            }
            Debug.Log("Assemble data loaded: " + _allRewards.Length);
        }

        /// <summary>
        /// Writes every part of every reward as not installed.
        /// </summary>
        private void InitAssembleInfo()
        {
            Application.AppOptions.RewardsAssembleInfo = ConvertAssembleInfoToJson(true).ToString();
        }

        private void SaveAssembleInfo()
        {
            Application.AppOptions.RewardsAssembleInfo = ConvertAssembleInfoToJson().ToString();
        }

        /// <summary>
        /// With clearInstallInfo set to true, every isInstalled value is written as false
        /// regardless of the models.
        /// </summary>
        private JSONArray ConvertAssembleInfoToJson(bool clearInstallInfo = false)
        {
            JSONArray jsonRewards = new JSONArray();
            foreach (RewardModel rewardModel in _allRewards)
            {
				var jsonRewardModel = new JSONObject {{"id", rewardModel.Id}};
				
                var jsonParts = new JSONArray();
                foreach (RewardPart rewardPart in rewardModel.Parts)
                {
                    JSONObject jsonPart = new JSONObject
                    {
                        {"id", rewardPart.Id},
                        {"isInstalled", clearInstallInfo ? false : rewardPart.IsInstalled}
                    };
                    jsonParts.Add(jsonPart);
                }
                jsonRewardModel.Add(AssembleInfoJsonTag, jsonParts);
                jsonRewards.Add(jsonRewardModel);
            }
            return jsonRewards;
        }

        /// <summary>
        /// Stored format: {"ids":[...]}, in insertion order. An id with no matching toy is skipped.
        /// </summary>
        private void LoadGarageData()
        {
            var dataString = Application.AppOptions.RewardsGarageList;
            if (string.IsNullOrEmpty(dataString))
            {
                InitEmptyGarageData();
				dataString = Application.AppOptions.RewardsGarageList;
            }
          

            Garage = new List<RewardModel>();
            var data = JSONObject.Parse(dataString);
            var ids = data.GetArray("ids");
            foreach (var toyId in ids)
            {
                var toy = _allRewards.FirstOrDefault(reward => reward.Id == toyId.Str);
                if (toy != null) Garage.Add(toy);
            }
            Debug.Log("Loaded garage data. Toys count = " + Garage.Count);
        }

        private void InitEmptyGarageData()
        {
            Application.AppOptions.RewardsGarageList = ConvertGarageInfoToJson(true).ToString();
        }

        private void SaveGarageData()
        {
            Application.AppOptions.RewardsGarageList = ConvertGarageInfoToJson().ToString();
        }

        /// <summary>
        /// With clearGarageData set to true, the ids array is empty; otherwise, it lists the garage
        /// ids in their current order.
        /// </summary>
        private JSONObject ConvertGarageInfoToJson(bool clearGarageData = false)
        {
            var ids = new JSONArray();

            if (!clearGarageData)
            {
                foreach (var rewardModel in Garage)
                    ids.Add(rewardModel.Id);
            }

            return new JSONObject { { "ids", ids } };
        }
        /// <summary>
        /// Rebuilds the rewards from the resource first, so the reloaded flags and garage refer to
        /// the new models. It then clears the install flags, the garage and the workshop reward in
        /// the options. The result of LoadRewardInWorkshop is overwritten, which leaves both
        /// CurrentReward and RewardInWorkshop null.
        /// </summary>
        public void ResetAllRewards()
        {
            LoadSourceData();
            InitAssembleInfo();
            LoadAssembleData();
            InitEmptyGarageData();
            LoadGarageData();
            LoadRewardInWorkshop();
			CurrentReward = null;
			SaveCurrentReward();
			RewardInWorkshop = CurrentReward;
        }

        /// <summary>
        /// Adds every reward not yet in the garage, then drops the last entry, so one reward is
        /// left out; with six rewards and two in the garage, the result holds five. The dropped
        /// entry is the last of the added rewards in source order, or the garage's last entry if
        /// every reward was already present.
        /// </summary>
        public void MakeGarageAlmostFull()
        {
            foreach (var rewardModel in _allRewards)
            {
                if (Garage.Find(m => m.Id == rewardModel.Id) == null)
                    Garage.Add(rewardModel);
            }
            Garage.RemoveAt(Garage.Count - 1);
            SaveGarageData();
            LoadGarageData();
        }

    }
}
