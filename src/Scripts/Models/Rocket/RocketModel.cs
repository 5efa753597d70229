/*
 * Describes one rocket: its id, its ignition height relative to the base, a base piece and the
 * other pieces, each held as a RocketPartModel. The data parser fills it through AddBase and
 * AddPartInfo, and GetSortedByHeightPieces returns a height-sorted copy for layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.Rocket
{
    public class RocketModel
    {
        public string Id { get; private set; }

        /// <summary>
        /// A fraction of the base height; the ignition's y position is this value times that
        /// height.
        /// </summary>
        public float IgnitionPositionY { get; private set; }

        /// <summary>
        /// Kept in the order pieces were added; a part's sequence id is its index in this list.
        /// </summary>
        public List<RocketPartModel> PiecesWithoutBase { get; private set; }

        public RocketPartModel Base { get; private set; }

        public RocketModel(string id, float ignitionPosition)
        {
            Id = id;
            PiecesWithoutBase = new List<RocketPartModel>();
            IgnitionPositionY = ignitionPosition;
        }

        public void AddPartInfo(short sequenceId, string imageName, Vector2 size, float positionInRocket, float labelRelativePosition)
        {
            PiecesWithoutBase.Add(new RocketPartModel(sequenceId, imageName, size, positionInRocket, labelRelativePosition));
        }

        public void AddBase(string imageName, Vector2 size, float labelRelativePosition)
        {
            // The base always gets sequence id 0 and position 0; a second call replaces the first
            // base.
            Base = new RocketPartModel(0, imageName, size, 0, labelRelativePosition);
        }

        public List<RocketPartModel> GetSortedByHeightPieces()
        {
            // Sorting a copy leaves PiecesWithoutBase in insertion order.
            var pieces = new List<RocketPartModel>(PiecesWithoutBase);
            // Orders by ascending height; the comparer never returns 0, so pieces of equal height
            // come out in no fixed order.
            pieces.Sort((RocketPartModel part1, RocketPartModel part2) =>
            {
                if (part1.Size.y < part2.Size.y)
                    return -1;
                else
                    return 1;
            });

            return pieces;
        }
    }
}
