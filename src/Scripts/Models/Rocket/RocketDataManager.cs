/*
 * Supplies each round's word task and rocket model. Tasks come from ListWords.RocketTaskList and
 * rocket models from a JSON text asset loaded from Resources in the constructor. NewRoundTask
 * moves both indexes forward cyclically and picks three random pairs from the task. It must run
 * before Suffixes, Prefixes, SuffixPrefixPairs or CurrentModel are read, since the current task
 * starts null and the rocket index starts at -1.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.StandardClassesExtended;
using UnityEngine;

namespace Assets.Scripts.Models.Rocket
{
    public class RocketDataManager
    {
        private const string RocketDataFilename = "Rockets";

        private readonly List<List<SuffixPrefixPair>> _tasksList = ListWords.RocketTaskList;
        
        private readonly int _tasksCount;
        /// <summary>
        /// Starts at -1 so the first NewRoundTask selects task 0; the rocket index works the same
        /// way.
        /// </summary>
        private int _taskIndex = -1;
        private List<SuffixPrefixPair> _currentTask;
        private int _rocketShipIndex = -1;
        private RocketModel[] _rocketShips;
        private int _rocketShipsCount;

        public RocketDataManager()
        {
            _tasksCount = _tasksList.Count;
            ParseDataFile();
        }

        public string[] Suffixes
        {
            get { return _currentTask.Select(pair => pair.Suffix).ToArray(); }
        }

        public string[] Prefixes
        {
            get { return _currentTask.Select(pair => pair.Prefix).ToArray(); }
        }

        public SuffixPrefixPair[] SuffixPrefixPairs
        {
            get { return _currentTask.ToArray(); }
        }

        public RocketModel CurrentModel
        {
            get { return _rocketShips[_rocketShipIndex]; }
        }

        public void NewRoundTask()
        {
            _taskIndex++;
            if (_taskIndex >= _tasksCount)
                _taskIndex = 0;

            // A copy is shuffled so the shared task list keeps its order.
            _currentTask = new List<SuffixPrefixPair>(_tasksList[_taskIndex]);
            _currentTask.Shuffle();
            // Take(3) returns fewer pairs if the task has fewer than three.
            _currentTask = _currentTask.Take(3).ToList();

            _rocketShipIndex++;
            // Rockets cycle independently of tasks, e.g. with two rockets the rounds use 0, 1, 0,
            // 1.
            if (_rocketShipIndex >= _rocketShipsCount)
                _rocketShipIndex = 0;
        }

        private void ParseDataFile()
        {
            var dataText = Resources.Load<TextAsset>(RocketDataFilename);

            // The asset is a JSON array of rocket objects, each with an id, a relative ignition
            // height and a pieces array.
            var rockets = Boomlagoon.JSON.JSONArray.Parse(dataText.text);
            _rocketShipsCount = rockets.Length;
            _rocketShips = new RocketModel[_rocketShipsCount];
            for (int rocketIndex = 0; rocketIndex < rockets.Length; rocketIndex++)
            {
                var rocket = rockets[rocketIndex].Obj;
                var id = rocket["id"].Str;

                var ignitionPosition = (float) rocket["ignitionRelativePositionYInBase"].Number;
                _rocketShips[rocketIndex] = new RocketModel(id, ignitionPosition);

                var rocketPieces = rocket["pieces"].Array;
                // Counts every piece including the base, so with pieces [base, a, b, c] the parts
                // a, b and c get sequence ids 0, 1 and 2.
                short pieceIndex = 0;
                foreach (var rocketPiece in rocketPieces)
                {
                    var imageName = rocketPiece.Obj["image"].Str;
                    var size = new Vector2((float) rocketPiece.Obj["size"].Array[0].Number,
                        (float) rocketPiece.Obj["size"].Array[1].Number);
                    var positionInRocket = (float) rocketPiece.Obj["positionYInRocket"].Number;
                    var relativeLabelPositionY = (float) rocketPiece.Obj["labelRelativePosition"].Number;

                    // The piece whose image is named "base" becomes the model's base; its
                    // positionYInRocket value is not used.
                    if (imageName == "base")
                    {
                        _rocketShips[rocketIndex].AddBase(imageName, size, relativeLabelPositionY);    
                    }
                    else
                    {
                        _rocketShips[rocketIndex].AddPartInfo((short)(pieceIndex-1), imageName, size, positionInRocket,
                            relativeLabelPositionY);    
                    }
                    
                    pieceIndex++;
                }
            }
        }

        public string[] GetShuffledSuffixes()
        {
            // Each call shuffles a fresh copy, so repeated calls can return different orders.
            var suffixes = new List<string>(Suffixes);
            suffixes.Shuffle();
            return suffixes.ToArray();
        }

        public string[] GetShuffledPrefixes()
        {
            var prefixes = new List<string>(Prefixes);
            prefixes.Shuffle();
            return prefixes.ToArray();
        }
        
    }
}
