/*
 * Holds one reward toy: its id, name, lite-version availability, contour size and the list of its
 * parts, each with an installed flag. Parts are added in data order and looked up by id, and the
 * first match wins when ids repeat.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Models.Rewards
{
    public class RewardModel
    {
        public RewardModel(string id, string name, bool availableInLite, Vector2 contourSize)
        {
            AvailableInLite = availableInLite;
            ContourSize = contourSize;
            Id = id;
            Name = name;
            Parts = new List<RewardPart>();
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public bool AvailableInLite { get; private set; }

        public Vector2 ContourSize;

        public List<RewardPart> Parts { get; private set; }

        public void AddPartInfo(string id, string imageName, int depth, Vector2 position)
        {
            var part = new RewardPart(id, imageName, depth, position);
            Parts.Add(part);
        }

        /// <summary>
        /// An unknown id is ignored.
        /// </summary>
        public void InstallPartWithId(string id)
        {
            var part = Parts.FirstOrDefault(p => p.Id == id);
            if (part != null) part.Install();
        }

        /// <summary>
        /// True once every part is installed; a reward with no parts counts as assembled, since 0
        /// &gt;= 0.
        /// </summary>
        public bool Assembled
        {
            get { return InstalledPartsCount >= Parts.Count; }
        }

        public int InstalledPartsCount
        {
            get
            {
                return Parts.Count(rewardPart => rewardPart.IsInstalled);
            }
        }

        /// <summary>
        /// An id not in the list logs an error and reports true.
        /// </summary>
        public bool PartAlreadyInstalled(string id)
        {
            var part = Parts.FirstOrDefault(p => p.Id == id);
            if (part != null)
            {
                return part.IsInstalled;
            }
            Debug.LogError("IsInstalledPartWithId : I can not find the part with Id " + id + " in rewardModel with id=" + Id);
            return true;
        }

        public void RemoveAllInstalledParts()
        {
            foreach (var part in Parts)
            {
                part.Deinstall();
            }
        }
    }

}
